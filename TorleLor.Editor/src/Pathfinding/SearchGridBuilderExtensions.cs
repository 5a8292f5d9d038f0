namespace TorleLor.Editor.Pathfinding
{
    public static class SearchGridBuilderExtensions
    {

        public enum ScaleDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Scales the int up by a factor of 2^factor.  
        /// </summary>
        /// <remarks>
        /// The factor indicates how many bits to shift left. For 4^x scaling this would be a factor of 2x. (x=2 &rarr; 2^(2*2) = 2^4 = 16).
        /// </remarks>
        /// <param name="value"></param>
        /// <param name="factor"></param>
        /// <param name="dimension"></param>
        /// <param name="position"></param>
        /// <returns><see cref="int"/></returns>
        public static int ScaleUp(this double value, int factor, ScaleDimension dimension, ScaleUpPosition position = ScaleUpPosition.Center)
        {
            // Base scaling first, then a shift inside the block, so the result is a cell within
            // the scaled block for the chosen corner or centre.
            int scaled = Scale(value, ScaleDirection.Up, factor);
            int result = CorrectUpScaling(scaled, factor, dimension, position);

            return result;
        }

        /// <inheritdoc cref="ScaleUp(double, int, ScaleDimension, ScaleUpPosition)"/>
        public static int ScaleUp(this int value, int factor, ScaleDimension dimension, ScaleUpPosition position = ScaleUpPosition.Center)
        {
            int scaled = Scale(value, ScaleDirection.Up, factor);
            int result = CorrectUpScaling(scaled, factor, dimension, position);

            return result;
        }

        /// <inheritdoc cref="ScaleUp(double, int, ScaleDimension, ScaleUpPosition)"/>
        public static int ScaleUp(this double value, int factor)
        {
            int result = Scale(value, ScaleDirection.Up, factor);

            return result;
        }

        /// <inheritdoc cref="ScaleUp(double, int, ScaleDimension, ScaleUpPosition)"/>
        public static int ScaleUp(this int value, int factor)
        {
            int result = Scale((int)value, ScaleDirection.Up, factor);

            return result;
        }

        static int CorrectUpScaling(this int value, int factor, ScaleDimension dimension, ScaleUpPosition position)
        {
            // offset is the edge length of the block one source cell spans after scaling up.
            // Example: factor 2 gives offset 4, so cell 5 covers 20..23.
            int offset = (int)Math.Pow(2d, factor);
            int result = position switch
            {
                ScaleUpPosition.Center     => value + (offset / 2) - 1,
                ScaleUpPosition.TopLeft    => value,
                ScaleUpPosition.TopRight   => dimension == ScaleDimension.X ? value + offset - 1 : value,
                ScaleUpPosition.BottomRight => dimension switch
                {
                    ScaleDimension.X => value + offset - 1,
                    ScaleDimension.Y => value + offset - 1,
                    _                => value
                },
                ScaleUpPosition.BottomLeft => dimension == ScaleDimension.Y ? value + offset - 1 : value,
                _ => value
            };

            return result;
        }

        /// <summary>
        /// Scales the int down by a factor of 2^factor.
        /// </summary>
        /// <remarks>
        /// The factor indicates how many bits to shift right. For 4^x scaling this would be a factor of 2x. (e.g.: x=8 &rarr; 2^(2*8) = 2^16).
        /// </remarks>
        /// <param name="value"></param>
        /// <param name="factor"></param>
        /// <param name="correctRemainder"></param>
        /// <returns><see cref="int"/></returns>
        public static int ScaleDown(this double value, int factor, bool correctRemainder = true)
        {
            int result = Scale(value, ScaleDirection.Down, factor, correctRemainder);

            return result;
        }

        /// <inheritdoc cref="ScaleDown(double, int, bool)"/>
        public static int ScaleDown(this int value, int factor, bool correctRemainder = true)
        {
            int result = Scale((int)value, ScaleDirection.Down, factor, correctRemainder);

            return result;
        }

        /// <inheritdoc cref="ScaleUp(double, int, ScaleDimension, ScaleUpPosition)"/>
        public static int Scale(this double value, ScaleDirection direction, int factor, bool correctRemainder = true)
        {
            // Doubles are floored before shifting, so 3.9 scales like 3 and -0.5 like -1.
            int result = Scale((int)Math.Floor(value), direction, factor, correctRemainder);

            return result;
        }

        /// <inheritdoc cref="ScaleUp(double, int, ScaleDimension, ScaleUpPosition)"/>
        public static int Scale(this int value, ScaleDirection direction, int factor, bool correctRemainder = true)
        {
            // Zero short-circuits before the shift, so ScaleDown of 0 stays 0 instead of being
            // raised to 1 below.
            if (value == 0) return 0;
            
            switch (direction)
            {
                case ScaleDirection.Up:
                    // A left shift multiplies by 2^factor. Example: value 5, factor 2 gives 20.
                    // Large values or factors can overflow int without warning.
                    return value << factor;

                case ScaleDirection.Down:
                    int result = value >> factor;
                    // Any positive value smaller than 2^factor maps to 1 rather than 0, so a small
                    // nonzero size still covers one cell. Example: factor 3, value 5 gives 5 >> 3
                    // = 0, returned as 1.
                    if (result == 0) return 1;
                    // Rounds up when bits were shifted out. Example: factor 2, value 9 gives 9 >>
                    // 2 = 2, remainder 1, so the result is 3; value 8 stays 2.
                    var hasRemainder = value % (1 << factor) != 0;
                    if (hasRemainder && correctRemainder)
                        result++;
                    return result;

                default:
                    return value;
            }
        }
    }
}
