/*
 * Declares editor metadata attributes that only store constructor values for code that reads
 * attributes by reflection: a layer name, named conversion and reversion functions with an
 * optional container type, and a unit-scaling variant built on the modifier base. Values are fixed
 * when the attribute is built, through private or write-only setters. Nothing here validates the
 * stored names or calls the named functions.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// AllowMultiple = false permits at most one layer on a given class, field or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class EditorLayer : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorLayer(string layer)
        {
            Layer = layer;
        }

        public string Layer { get { return layer; } [MethodImpl(MethodImplOptions.NoInlining)] private set { layer = value; } }
        private string layer;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EditorModifierAttribute : Attribute
    {
        public string convertFunction;
        public string revertFunction;
        public Type containerClassType;

        /// <summary>
        /// The empty protected constructor lets EditorUnitModifierAttribute skip the function
        /// names, so its instances keep convertFunction, revertFunction and containerClassType
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected EditorModifierAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorModifierAttribute(string conversionFunction, string reversionFunction, Type containerClass = null)
        {
            convertFunction = conversionFunction;
            revertFunction = reversionFunction;
            containerClassType = containerClass;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EditorUnitModifierAttribute : EditorModifierAttribute
    {
        public float Unit { [MethodImpl(MethodImplOptions.NoInlining)] set { unit = value; } }
        /// <summary>
        /// 1 / Unit, the factor that takes an edited value back.
        /// </summary>
        public float InvUnit { [MethodImpl(MethodImplOptions.NoInlining)] get { return 1f / unit; } }
        /// <summary>
        /// Only the int and float constructors set unit; the string overload leaves it 0, and
        /// InvUnit then returns positive infinity by float division. With unit 100, InvUnit is
        /// 0.01f.
        /// </summary>
        private float unit;

        public string propertyName;
        public Type propertyContainerClassType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorUnitModifierAttribute(int unit)
        {
            Unit = unit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorUnitModifierAttribute(float unit)
        {
            Unit = unit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EditorUnitModifierAttribute(string propertyName, Type containerClass = null)
        {
            this.propertyName = propertyName;
            propertyContainerClassType = containerClass;
        }
    }
}
