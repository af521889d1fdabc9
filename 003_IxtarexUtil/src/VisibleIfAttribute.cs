using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Shows the member in the editor only while the named bool property is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class VisibleIfAttribute : PropertyDependantAttribute
    {
        public VisibleIfAttribute(string propertyName) : base(propertyName)
        {
        }
    }
}
