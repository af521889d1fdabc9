using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
    /// <summary>
    /// The options' data: the game options the online configuration carries (the options the
    /// CaptainPlanet services provide), read by name with a default for an option not given.
    /// </summary>
    public partial class Options
    {
        private static Options instance;

        public static Options Instance
        {
            get { return instance ?? (instance = new Options()); }
        }

        /// <summary>
        /// The option of the key as a T, or defaultValue when no option of that name is given (an
        /// option of another type is converted).
        /// </summary>
        public T GetData<T>(string key, T defaultValue)
        {
            IReadOnlyDictionary<string, object> options = ((IPerformanceOptionProvider)Ixtarex.CaptainPlanet.CaptainPlanet.Instance)?.Options;
            object value;
            if (options == null || !options.TryGetValue(key, out value) || value == null)
                return defaultValue;
            if (value is T typed)
                return typed;
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
