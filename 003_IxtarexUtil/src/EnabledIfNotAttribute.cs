using System;

namespace Ixtarex.Util
{
    /// <summary>
    /// Lets the member be edited only while the named bool property is false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EnabledIfNotAttribute : PropertyDependantAttribute
    {
        public EnabledIfNotAttribute(string propertyName) : base(propertyName)
        {
        }
    }
}
