using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// A configuration parameter that indicates a true or false value
    /// </summary>
    public class BooleanConfigurationParameter : ConfigurationParameter<bool> 
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public BooleanConfigurationParameter(bool nullable = false) : base (nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a long configuration parameter
    /// </summary>
    public class LongConfigurationParameter : ConfigurationParameter<long>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public LongConfigurationParameter(bool nullable = false) : base (nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates an integer value
    /// </summary>
    public class IntegerConfigurationParameter : ConfigurationParameter<int>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public IntegerConfigurationParameter(bool nullable = false): base (nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a double value
    /// </summary>
    public class DoubleConfigurationParameter : ConfigurationParameter<double>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public DoubleConfigurationParameter(bool nullable = false) : base(nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a datetime value
    /// </summary>
    public class DateTimeConfigurationParameter : ConfigurationParameter<DateTime>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public DateTimeConfigurationParameter(bool nullable = false) : base(nullable)
        {
        }
    }

    /// <summary>
    /// Encapsulates a string value
    /// </summary>
    public class StringConfigurationParameter : ConfigurationParameter<string>
    {
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="nullable"></param>
        public StringConfigurationParameter(bool nullable = false) : base(nullable)
        {
        }
    }
}
