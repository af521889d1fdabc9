using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// An object that offers named properties of its own beside its members (a material's or a
    /// sequence's parameters, the sound system's user parameters), which are set by name.
    /// </summary>
    public interface IPropertyProvider
    {
        /// <summary>
        /// Sets the property of that name; a name the provider does not offer is ignored.
        /// </summary>
        void SetPropertyValue(string name, object value);

        /// <summary>
        /// Raised when the set of properties offered, or their values, changed.
        /// </summary>
        event EventHandler PropertyProviderChanged;
    }
}
