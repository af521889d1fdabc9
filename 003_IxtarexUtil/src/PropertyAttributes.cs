/*
 * Defines property-editing attributes that record constructor arguments in private fields, so code
 * reading attributes by reflection can learn how a field, property or method should be shown or
 * edited. They do nothing beyond storing values. Most expose getters, while VerbAttribute,
 * RadiusAttribute, AxisBoxAttribute and ColorAttribute also keep write-only properties whose
 * values have no public getter here. Markers such as CanAddItemsAttribute, NodeNameAttribute and
 * ScaleVectorAttribute hold no data and matter only by being present. Any field a constructor does
 * not set keeps its default of false, 0 or null.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    [NonCollectionAttribute]
    public class ChoiceAttribute : Attribute
    {
        public string ChoicesPropertySource { get { return choicesPropertySource; } [MethodImpl(MethodImplOptions.NoInlining)] private set { choicesPropertySource = value; } }
        /// <summary>
        /// Given as a named argument, as in [Choice("source", Editable = true)].
        /// </summary>
        public bool Editable { get { return editable; } [MethodImpl(MethodImplOptions.NoInlining)] set { editable = value; } }
        private string choicesPropertySource;
        /// <summary>
        /// Stays false unless the Editable named argument sets it.
        /// </summary>
        private bool editable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChoiceAttribute(string choicesPropertySource)
        {
            ChoicesPropertySource = choicesPropertySource;
        }
    }

    /// <summary>
    /// Three constructor shapes fill separate fields: two source names, one range source name, or a
    /// literal min and max. Whichever shape is used, the other fields stay null or 0, and nothing
    /// checks that the minimum is below the maximum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeAttribute : Attribute
    {
        public string MinPropertySource { get { return minPropertySource; } [MethodImpl(MethodImplOptions.NoInlining)] private set { minPropertySource = value; } }
        public string MaxPropertySource { get { return maxPropertySource; } [MethodImpl(MethodImplOptions.NoInlining)] private set { maxPropertySource = value; } }
        public string RangePropertySource { get { return rangePropertySource; } [MethodImpl(MethodImplOptions.NoInlining)] private set { rangePropertySource = value; } }

        public float MinRange { get { return minRange; } [MethodImpl(MethodImplOptions.NoInlining)] private set { minRange = value; } }
        public float MaxRange { get { return maxRange; } [MethodImpl(MethodImplOptions.NoInlining)] private set { maxRange = value; } }
        private string minPropertySource;
        private string maxPropertySource;
        private string rangePropertySource;
        private float minRange;
        private float maxRange;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeAttribute(string minPropertySource, string maxPropertySource)
        {
            MinPropertySource = minPropertySource;
            MaxPropertySource = maxPropertySource;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeAttribute(string rangePropertySource)
        {
            RangePropertySource = rangePropertySource;
        }
        /// <summary>
        /// Obsolete without a message, so using it raises only a compiler warning. Double literals
        /// such as [Range(0.5, 2.0)] bind here, while int literals such as [Range(0, 10)] bind to
        /// the float overload, because int-to-float is the better conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public RangeAttribute(double minRange, double maxRange)
        {
            // The cast narrows to float, so a double such as 0.1 is kept only to float precision.
            MinRange = (float)minRange;
            MaxRange = (float)maxRange;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeAttribute(float minRange, float maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ListAttribute : Attribute
    {
        public bool CanAddItems { get { return canAddItems; } [MethodImpl(MethodImplOptions.NoInlining)] private set { canAddItems = value; } }
        public bool CanRemoveItems { get { return canRemoveItems; } [MethodImpl(MethodImplOptions.NoInlining)] private set { canRemoveItems = value; } }
        public bool CanMoveItems { get { return canMoveItems; } [MethodImpl(MethodImplOptions.NoInlining)] private set { canMoveItems = value; } }
        private bool canAddItems;
        private bool canRemoveItems;
        private bool canMoveItems;

        /// <summary>
        /// Every permission defaults to true, so a bare [List] allows adding, removing and moving,
        /// and [List(canMoveItems: false)] turns off only moving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ListAttribute(bool canAddItems = true, bool canRemoveItems = true, bool canMoveItems = true)
        {
            CanAddItems = canAddItems;
            CanRemoveItems = canRemoveItems;
            CanMoveItems = canMoveItems;
        }
    }

    /// <summary>
    /// A marker with no data; only its presence on a field or property is recorded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CanAddItemsAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CanAddItemsAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AllowEmptyAttribute : Attribute
    {
        public bool Allow { get { return allow; } [MethodImpl(MethodImplOptions.NoInlining)] private set { allow = value; } }
        private bool allow;

        /// <summary>
        /// Because the default is true, a bare [AllowEmpty] allows empty values and false must be
        /// passed to deny them; AllowNullAttribute and AllowNullItemAttribute follow the same
        /// pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AllowEmptyAttribute(bool allowEmpty = true)
        {
            Allow = allowEmpty;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AllowNullAttribute : Attribute
    {
        public bool Allow { get { return allow; } [MethodImpl(MethodImplOptions.NoInlining)] private set { allow = value; } }
        private bool allow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AllowNullAttribute(bool allowNull = true)
        {
            Allow = allowNull;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AllowNullItemAttribute : Attribute
    {
        public bool Allow { get { return allow; } [MethodImpl(MethodImplOptions.NoInlining)] private set { allow = value; } }
        private bool allow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AllowNullItemAttribute(bool allowNull = true)
        {
            Allow = allowNull;
        }
    }

    /// <summary>
    /// Applies only to methods. The parameterless and single-name constructors leave every flag
    /// false and the default-action property name null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class VerbAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VerbAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VerbAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VerbAttribute(string displayName, bool showInContext, bool showInProperties, bool isDefaultAction = false)
        {
            DisplayName = displayName;
            ShowInContext = showInContext;
            ShowInProperties = showInProperties;
            IsDefaultAction = isDefaultAction;
        }

        /// <summary>
        /// This overload takes a default-action property name in place of the IsDefaultAction flag,
        /// so isDefaultAction stays false; the previous overload likewise leaves
        /// defaultActionPropertyName null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VerbAttribute(string displayName, bool showInContext, bool showInProperties,
            string defaultActionPropertyName)
        {
            DisplayName = displayName;
            ShowInContext = showInContext;
            ShowInProperties = showInProperties;
            DefaultActionPropertyName = defaultActionPropertyName;
        }

        /// <summary>
        /// Plain holder that pairs a target instance with a method's display data and either its
        /// MethodInfo or an Action; nothing in this class fills or checks those fields.
        /// </summary>
        public class VerbInfo
        {
            public object Instance;
            public string DisplayName;
            public string Description;
            public bool IsDefaultAction;
            public System.Reflection.MethodInfo MethodInfo;
            public Action Action;

            /// <summary>
            /// A get-only auto property can be assigned only in a constructor or initializer, and
            /// the constructor here is empty, so Enabled and Visible read false on every instance.
            /// </summary>
            public bool Enabled { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public bool Visible { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public VerbInfo()
            {
            }
        }

        /// <summary>
        /// Only ShowInContext has a getter. The other values are write-only, and
        /// DefaultActionPropertyName has a private setter that only the fourth constructor reaches.
        /// </summary>
        public bool ShowInContext { get { return showInContext; } [MethodImpl(MethodImplOptions.NoInlining)] set { showInContext = value; } }
        public bool ShowInProperties { [MethodImpl(MethodImplOptions.NoInlining)] set { showInProperties = value; } }
        public bool IsDefaultAction { [MethodImpl(MethodImplOptions.NoInlining)] set { isDefaultAction = value; } }
        private string DefaultActionPropertyName { [MethodImpl(MethodImplOptions.NoInlining)] set { defaultActionPropertyName = value; } }
        public string DisplayName { [MethodImpl(MethodImplOptions.NoInlining)] set { displayName = value; } }
        private bool showInContext;
        private bool showInProperties;
        private bool isDefaultAction;
        private string defaultActionPropertyName;
        private string displayName;
    }

    /// <summary>
    /// Marker with no data, allowed on fields, methods and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public class ComposableAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComposableAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RadiusAttribute : Attribute
    {
        /// <summary>
        /// The colour channels are plain public bytes, each 0 to 255 and 0 until set; nothing ties
        /// them to EnableVisual.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;
        public byte A;
        public bool EnableVisual { [MethodImpl(MethodImplOptions.NoInlining)] set { enableVisual = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RadiusAttribute()
        {
        }

        private bool enableVisual;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AxisBoxAttribute : Attribute
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;
        /// <summary>
        /// Holds a colour string next to the R, G, B and A bytes; nothing here relates the two
        /// forms, so each can be set without the other.
        /// </summary>
        public string Color { [MethodImpl(MethodImplOptions.NoInlining)] set { color = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AxisBoxAttribute()
        {
        }

        private string color;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColorAttribute : Attribute
    {
        /// <summary>
        /// Leaves allowAlpha false; only the bool constructor sets it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorAttribute(bool allowAlpha)
        {
            AllowAlpha = allowAlpha;
        }

        public bool AllowAlpha { [MethodImpl(MethodImplOptions.NoInlining)] set { allowAlpha = value; } }
        private bool allowAlpha;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NodeNameAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NodeNameAttribute()
        {
        }
    }

    /// <summary>
    /// Has no AttributeUsage, so the language defaults apply: any target, at most one per target,
    /// and inherited. A subclass without its own AttributeUsage gets the same defaults. The
    /// protected constructor means only subclasses create it, each passing the property name it
    /// depends on.
    /// </summary>
    public abstract class PropertyDependantAttribute : Attribute
    {
        public string PropertyName { get { return propertyName; } [MethodImpl(MethodImplOptions.NoInlining)] private set { propertyName = value; } }
        private string propertyName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PropertyDependantAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ForceEnumListAttribute : Attribute
    {
        /// <summary>
        /// Auto is the first member and therefore 0, so default(ViewTypes) is Auto, the same view
        /// the parameterless constructor picks.
        /// </summary>
        public enum ViewTypes
        {
            Auto,
            DropDown,
            Radio,
            ListView,
            ShowAll,
        }

        public ViewTypes ViewType { get { return viewType; } [MethodImpl(MethodImplOptions.NoInlining)] private set { viewType = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ForceEnumListAttribute(ViewTypes type)
        {
            ViewType = type;
        }

        /// <summary>
        /// Lets the editor choose the view (Auto).
        /// </summary>
        public ForceEnumListAttribute() : this(ViewTypes.Auto)
        {
        }

        private ViewTypes viewType;
    }

    /// <summary>
    /// Sealed and without AttributeUsage, so it fits any target, at most once on each, and cannot
    /// be subclassed.
    /// </summary>
    public sealed class PreserveAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreserveAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ScaleVectorAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScaleVectorAttribute()
        {
        }
    }
}
