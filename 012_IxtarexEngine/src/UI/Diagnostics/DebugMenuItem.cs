/*
 * Declares the attributes that tag members and parameters for the debug menu; each only stores the
 * arguments it is given, for code that reads them by reflection.
 */
using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Marks a method, property or field for the debug menu under the given category string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public class DebugAttribute : Attribute
    {
        public string Category { get; private set; }

        /// <summary>
        /// With this constructor Category stays null.
        /// </summary>
        public DebugAttribute()
        {
        }

        public DebugAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class DebugMethodParamAttribute : Attribute
    {
        public string ChoicesPropertySource { get; private set; }

        /// <summary>
        /// Stores the string as given; nothing here checks what it names.
        /// </summary>
        public DebugMethodParamAttribute(string choicesPropertySource)
        {
            ChoicesPropertySource = choicesPropertySource;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class DebugMethodChangedDataAttribute : Attribute
    {
        public DebugMethodChangedDataAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DebugRangeAttribute : Attribute
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
        public float Interval { get; private set; }
        public float DefaultValue { get; private set; }

        /// <summary>
        /// defaultValue falls back to int.MinValue as a float and interval to 0.01, so
        /// [DebugRange(0, 10)] gives Min 0, Max 10, Interval 0.01 and Default -2147483648.
        /// </summary>
        public DebugRangeAttribute(float minValue, float maxValue, float defaultValue = int.MinValue, float interval = 0.01f)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Interval = interval;
            DefaultValue = defaultValue;
        }
    }
}
