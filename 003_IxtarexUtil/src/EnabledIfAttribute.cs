using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Lets the member be edited only while the named bool property is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EnabledIfAttribute : PropertyDependantAttribute
    {
        public EnabledIfAttribute(string propertyName) : base(propertyName)
        {
        }
    }
}
