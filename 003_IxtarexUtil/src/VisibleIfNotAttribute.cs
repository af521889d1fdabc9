using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Shows the member in the editor only while the named bool property is false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class VisibleIfNotAttribute : PropertyDependantAttribute
    {
        public VisibleIfNotAttribute(string propertyName) : base(propertyName)
        {
        }
    }
}
