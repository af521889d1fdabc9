/*
 * Attribute for classes that carries a category-and-name string and a hidden flag, both fixed by
 * its constructor and read back through properties with private setters. Because it is declared
 * with Inherited set to false, a subclass does not get its base class's attribute and needs one of
 * its own.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// This attribute is required by all DisplayObject inheritors in order to appear in the scene.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]

    public class UIControlAttribute : System.Attribute
    {
        string categoryAndName;
        bool isHiden;
        string defaultIcon;

        public string CategoryAndName {[MethodImpl(MethodImplOptions.NoInlining)] private set { this.categoryAndName = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.categoryAndName; } }

        public bool Hidden {[MethodImpl(MethodImplOptions.NoInlining)] private set { this.isHiden = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isHiden; } }

        public string DefaultIcon {[MethodImpl(MethodImplOptions.NoInlining)] private set { this.defaultIcon = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.defaultIcon; } }

        /// <summary>
        /// hidden defaults to false, so a control is shown unless it asks otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIControlAttribute(string categoryAndName, bool hidden = false)
        {
            this.CategoryAndName = categoryAndName;
            this.Hidden = hidden;
        }

    }
}
