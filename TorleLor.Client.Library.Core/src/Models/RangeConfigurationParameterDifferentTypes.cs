namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Encapsulates a range values of longs
    /// </summary>
    public class LongRangeConfigurationParameter : RangeConfigurationParameter<long>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public LongRangeConfigurationParameter(bool nullable = false) : base (nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a range of values of doubles
    /// </summary>
    public class DoubleRangeConfigurationParameter : RangeConfigurationParameter<double>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public DoubleRangeConfigurationParameter(bool nullable = false) : base (nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a range of values of an integer
    /// </summary>
    public class IntegerRangeConfigurationParameter : RangeConfigurationParameter<int>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public IntegerRangeConfigurationParameter(bool nullable = false) : base (nullable)
        {
        }
    }
}
