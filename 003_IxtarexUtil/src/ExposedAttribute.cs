using System;
namespace Ixtarex.Util
{
    /// <summary>
    /// Flags that an entity (class, enum, method, property) should be able to be displayed
    /// in non-script languages with a name different from the real C# name.  If Visible
    /// is set to false, the entity will be hidden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Event |
        AttributeTargets.Method | AttributeTargets.Property)]
    public class ExposedAttribute : Attribute
    {
        string name;
        /// <summary>
        /// visible starts true, so an entity stays shown unless false is given.
        /// </summary>
        bool visible = true;

        public ExposedAttribute() {}

        public ExposedAttribute(bool visible) { this.visible = visible; }

        /// <summary>
        /// visible also defaults to true here, so only a name is needed to rename.
        /// </summary>
        public ExposedAttribute(string name, bool visible = true) { this.name = name; this.visible = visible; }

        public string Name
        {
            set { name = value; }
        }

        public bool Visible
        {
            set { visible = value; }
        }
    }
}
