/*
 * Converts WPF types to and from the plain forms used by the SiMon_Common models. Points map to
 * and from (X, Y) tuples. Colours map to and from strings. Font weights map to and from a
 * three-value setting. Mouse buttons map to and from the editor's pointer button enum. The font
 * weight round trip loses detail: any weight outside the light and bold lists becomes Normal, and
 * a Bold or Light setting maps back to exactly FontWeights.Bold or FontWeights.Light.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SiMon_Common.Enums;
using SiMon_Common.Models;
using EditorPointerButton = TorleLor.Editor.Events.Arguments.PointerButton;

namespace TorleLor.Editor.Extensions
{
    public static class CompatibilityConversionExtensions
    {
        private static readonly List<FontWeight> _LightFontWeights = [ FontWeights.Light, FontWeights.UltraLight, FontWeights.ExtraLight ];
        private static readonly List<FontWeight> _BoldFontWeights = [ FontWeights.Bold, FontWeights.DemiBold, FontWeights.UltraBold, FontWeights.SemiBold, FontWeights.ExtraBold ];

        public static (double X, double Y) ToTuple(this System.Windows.Point point) => (point.X, point.Y);

        public static List<(double X, double Y)> ToTuples(this List<System.Windows.Point> point) => point.ConvertAll(x => x.ToTuple());

        public static IEnumerable<(double X, double Y)> ToTuples(this IEnumerable<System.Windows.Point> point) => point.Select(x => x.ToTuple());

        public static System.Windows.Point ToPoint(this (double X, double Y) tuple) => new(tuple.X, tuple.Y);

        public static (double X, double Y) ToValueTuple(this Point2D point) => (point.X, point.Y);

        /// <summary>
        /// Reads a margin as the top-left corner of an element placed by its margin: Left and Top.
        /// </summary>
        public static void Deconstruct(this Thickness thickness, out double left, out double top) => (left, top) = (thickness.Left, thickness.Top);

        public static List<System.Windows.Point> ToPoints(this List<(double X, double Y)> tuples) => tuples.ConvertAll(x => x.ToPoint());

        public static IEnumerable<System.Windows.Point> ToPoints(this IEnumerable<(double X, double Y)> tuples) => tuples.Select(x => x.ToPoint());

        /// <summary>
        /// For an sRGB colour, Color.ToString gives a hex string such as #FFFF0000 for opaque red,
        /// which ToColor can parse back.
        /// </summary>
        public static string ToHexString(this System.Windows.Media.Color color) => color.ToString();

        /// <summary>
        /// Null, empty or whitespace text yields Transparent. Any other text goes to
        /// ColorConverter, which accepts hex and named colours and throws on text it cannot parse.
        /// </summary>
        public static System.Windows.Media.Color ToColor(this string hexString)
        {
            return string.IsNullOrWhiteSpace(hexString) ? Colors.Transparent :
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hexString);
        }

        public static FontWeightSetting ToEnum(this FontWeight fontWeight)
        {
            // SemiBold becomes Bold and ExtraLight becomes Light. Medium and Black are in neither
            // list, so both become Normal.
            return fontWeight switch
            {
                FontWeight x when IsBoldFont(x) => FontWeightSetting.Bold,
                FontWeight x when IsLightFont(x) => FontWeightSetting.Light,
                _ => FontWeightSetting.Normal
            };
        }

        public static FontWeight ToFontWeight(this FontWeightSetting fontWeightSetting)
        {
            return fontWeightSetting switch
            {
                FontWeightSetting.Normal => FontWeights.Normal,
                FontWeightSetting.Light => FontWeights.Light,
                FontWeightSetting.Bold => FontWeights.Bold,
                _ => FontWeights.Normal
            };
        }

        /// <summary>
        /// FontWeight equality compares the numeric weight, so aliases with the same weight, such
        /// as DemiBold and SemiBold, match alike.
        /// </summary>
        private static bool IsLightFont(FontWeight fontWeight) => _LightFontWeights.Exists(x => x == fontWeight);

        private static bool IsBoldFont(FontWeight fontWeight) => _BoldFontWeights.Exists(x => x == fontWeight);

        /// <summary>
        /// Both casts keep the underlying number, so members pair up by value, not by name. A
        /// number with no named member on the other side passes through as an unnamed enum value.
        /// </summary>
        public static System.Windows.Input.MouseButton ToMouseButton(this EditorPointerButton pointerButton) => (System.Windows.Input.MouseButton)pointerButton;

        public static EditorPointerButton ToPointerButton(this System.Windows.Input.MouseButton mouseButton) => (EditorPointerButton)mouseButton;

        /// <summary>
        /// Only ChangedButton is carried over. The position, click count and Handled flag of the
        /// WPF event are not part of the result.
        /// </summary>
        public static Events.Arguments.PointerButtonEventArgs ToPointerButtonEventArgs(this System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
        {
            EditorPointerButton button = mouseButtonEventArgs.ChangedButton.ToPointerButton();

            return new Events.Arguments.PointerButtonEventArgs(button);
        }
    }
}
