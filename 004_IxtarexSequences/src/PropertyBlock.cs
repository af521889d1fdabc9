using System;
using Ixtarex.Util;
using static Ixtarex.Sequences.Connection;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block defining a property with its value. Can be used to change the property values.
    /// </summary>
    [SequenceBlock("Property", "Value")]
    public class PropertyBlock : ValueBlock
    {
        #region Fields

        /// <summary>
        /// Backing fields of InstanceName, ClassName and PropertyName. Their Order values of 1 to 3
        /// place the instance first, then the class, then the property.
        /// </summary>
        private InstanceField instanceName;
        private ClassField className;
        private PropertyField propertyName;

        /// <summary>
        /// These serve the 'Get' and 'Set' options, so one block can both read and write the
        /// resolved property.
        /// </summary>
        Connection getConnection;
        Connection setConnection;

        /// <summary>
        /// The instance and property resolved from the three names. Init(context) is documented to
        /// do that resolution.
        /// </summary>
        object obj = null;
        FieldOrPropertyInfo property = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="PropertyBlock"/>.
        /// </summary>
        public PropertyBlock()
        {
        }
        #endregion

        #region Private methods
        private void PropertyBlock_Changed( object sender, EventArgs e )
        {
        }
        #endregion

        #region Init

        /// <summary>
        /// Initializes the block.
        /// </summary>
        public override void Init()
        {

        }

        /// <summary>
        /// Resolves the specified property and registers the event handlers for the properties that have changed.
        /// </summary>
        /// <param name="context">Context to use for resolving the class and property name.</param>
        public override void Init( IScriptContext context )
        {
        }

        /// <summary>
        /// Takes the context because the class and property names are resolved through it, as
        /// Init(context) and Set document.
        /// </summary>
        void SetPropertyFromBlockProperties( IScriptContext context )
        {
        }
        #endregion

        #region Overrides of ValueBlock

        /// <summary>
        /// Gets the data type of the value.
        /// </summary>
        public override Type DataType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="context">Context to use for resolving the class and property name.</param>
        /// <param name="value">Value to set.</param>
        public override void Set( IScriptContext context, object value )
        {
        }

        /// <summary>
        /// Gets whether the value can be written.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Protected virtual methods

        /// <summary>
        /// Called when the value of <see cref="InstanceName"/> has changed.
        /// </summary>
        protected virtual void OnInstanceNameChanged()
        {
        }
        /// <summary>
        /// Called when the value of <see cref="ClassName"/> has changed.
        /// </summary>
        protected virtual void OnTypeNameChanged()
        {
        }
        /// <summary>
        /// Called when the value of <see cref="PropertyName"/> has changed.
        /// </summary>
        protected virtual void OnPropertyNameChanged()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Sets the full name of the property in the form of "type.property".
        /// </summary>
        public string FullName
        {
            // Write-only. It takes the combined "type.property" form, for example "Player.Speed".
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the full name of the property in the form of "type.property".
        /// </summary>
        [BlockProperty( Exposable = true, Serializable = false, HideInPropertyGrid = true )]
        public CombinedPropertyField Value
        {
            // Marked Serializable = false and HideInPropertyGrid = true, so this combined view is
            // neither saved nor edited directly. The saved state lives in the three Order-numbered
            // properties below.
            set
            {
                
            }
        }        

        /// <summary>
        /// Gets or sets the instance name.
        /// </summary>
        [BlockProperty( Order = 1 )]
        public InstanceField InstanceName
        {
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        [BlockProperty( Order = 2 )]
        public ClassField ClassName
        {
            // Changes to the class name are reported through OnTypeNameChanged and
            // TypeNameChanged.
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        [BlockProperty( Order = 3 )]
        public PropertyField PropertyName
        {
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the block name.
        /// </summary>
        [BlockProperty]
        public override string Name
        {
            // Overridden and tagged [BlockProperty] so that the block name is handled like the
            // other block properties.
            set
            {
            }
        }

        /// <summary>
        /// Raised when the value of <see cref="InstanceName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> InstanceNameChanged;
        /// <summary>
        /// Raised when the value of <see cref="ClassName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> TypeNameChanged;
        /// <summary>
        /// Raised when the value of <see cref="PropertyName"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> PropertyNameChanged;

        /// <summary>
        /// Gets the connection serving the 'Get' option.
        /// </summary>
        public Connection GetConnection => getConnection;
        /// <summary>
        /// Gets the connection serving the 'Set' option.
        /// </summary>
        public Connection SetConnection => setConnection;
        #endregion
    }
}
