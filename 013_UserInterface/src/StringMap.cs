using System.Collections.Generic;

namespace UserInterface
{
    /// <summary>
    /// Values by name, as the root fills a popup's form with them; adding a name again replaces
    /// its value.
    /// </summary>
    public class StringMap<T> : Dictionary<string, T>
    {
        public new void Add(string key, T value)
        {
            this[key] = value;
        }
    }
}
