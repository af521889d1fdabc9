using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block to get the value of a property.
    /// </summary>
    [SequenceBlock("Get property", "Action")]
    // This should not be a value block, because even for non-mutable values, the value of the property might change.
    // So this block has to be reevaluated every time.
    public class GetPropertyBlock : ActionBlock {
        #region Private fields
        /// <summary>
        /// Backing fields for the three block properties below. Their Order values put the instance
        /// first, then the class, then the property, the same sequence ResolveProperty's doc lists
        /// them in.
        /// </summary>
        private InstanceField instanceName;
        private ClassField className;
        private PropertyField propertyName;
        #endregion

        #region Protected fields
        /// <summary>
        /// Current instance used for the property.
        /// </summary>
        protected object obj = null;
        /// <summary>
        /// Current property.
        /// </summary>
        protected FieldOrPropertyInfo property = null;
        /// <summary>
        /// Type of the property defined in <see cref="className"/>.
        /// </summary>
        protected Type classType = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of <see cref="GetPropertyBlock"/>.
        /// </summary>
        public GetPropertyBlock() {
            InConnection = new Connection("In", this, ConnectionType.EventIn);
            InstanceConnection = new Connection("Instance", this, ConnectionType.Data, typeof(object), true);
            OutConnection = new Connection("Out", this, ConnectionType.EventOut);
            ResultConnection = new Connection("Result", this, ConnectionType.Data, typeof(object));
            AddConnection(InConnection);
            AddConnection(InstanceConnection);
            AddConnection(OutConnection);
            AddConnection(ResultConnection);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Shared handler for the Changed events that Init registers on the block properties, per
        /// Init's doc. It has the standard EventHandler signature so one method can serve all three
        /// properties.
        /// </summary>
        private void PropertyBlock_Changed(object sender, EventArgs e) {
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Resolves the specified property and registers an event handler for the <see cref="BlockProperty.Changed"/> event of the properties.
        /// </summary>
        /// <param name="context">Context to use for resolving the class and property name.</param>
        public override void Init(IScriptContext context) {
        }
        #endregion

        #region Overrides of Block
        /// <summary>
        /// Gets the value of the specified property.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use for resolving the class and property name.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result) {
            // Read anew at each run: the blocks linked to Result get the value the property has now.
            ResolveProperty(context);
            ResultConnection.Value = property.GetValue(obj);
            result.Set(OutConnection);
        }

        /// <summary>
        /// Gets the string representation of the block.
        /// </summary>
        public override string Text => ToString();
        #endregion

        #region Protected virtual methods
        /// <summary>
        /// Tries to resolve the specified instance, class and property.
        /// </summary>
        /// <param name="throwException">If <strong>true</strong>, a <see cref="SequenceException"/> will be thrown if the instance, class or property doesn't exist.</param>
        /// <param name="context">Context to use for resolving the class and property name.</param>
        protected virtual void ResolveProperty(IScriptContext context, bool throwException = true) {
            obj = InstanceConnection.Connected ? InstanceConnection.GetValue<object>(context) : instanceName?.Get(context);
            classType = obj?.GetType() ?? className?.ClassType;
            property = FieldOrPropertyInfo.Find(classType, propertyName?.Value);
            if (property == null && throwException)
                throw new SequenceException(this, string.Format("No property {0} on {1}", propertyName?.Value, classType?.FullName ?? instanceName?.Value));
        }

        /// <summary>
        /// Called when the value of <see cref="InstanceName"/> has changed.
        /// </summary>
        protected virtual void OnInstanceNameChanged() {
            InstanceNameChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called when the value of <see cref="ClassName"/> has changed.
        /// </summary>
        protected virtual void OnTypeNameChanged() {
            TypeNameChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called when the value of <see cref="PropertyName"/> has changed.
        /// </summary>
        protected virtual void OnPropertyNameChanged() {
            PropertyNameChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the instance name.
        /// </summary>
        [BlockProperty(Order = 1)]
        public InstanceField InstanceName {
            // Setter of the Order = 1 property. A change here is reported through
            // OnInstanceNameChanged and the InstanceNameChanged event.
            get { return instanceName; }
            set { instanceName = value; OnInstanceNameChanged(); }
        }

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        [BlockProperty(Order = 2)]
        public ClassField ClassName {
            // Changes to the class name are reported through OnTypeNameChanged and
            // TypeNameChanged, not through a hook named after ClassName. Subclasses and listeners
            // must use those names.
            get { return className; }
            set { className = value; OnTypeNameChanged(); }
        }

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        [BlockProperty(Order = 3)]
        public PropertyField PropertyName {
            // Setter of the Order = 3 property, the last of the three in order. Changes are
            // reported through OnPropertyNameChanged and PropertyNameChanged.
            get { return propertyName; }
            set { propertyName = value; OnPropertyNameChanged(); }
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
        /// Gets the connection transfering input from the previous block. It can run the block.
        /// </summary>
        public Connection InConnection { get; private set; }
        /// <summary>
        /// Gets the connection transfering no input from the previous block, but serving instance data. It cannot run the block.
        /// </summary>
        public Connection InstanceConnection { get; private set; }
        /// <summary>
        /// Gets the connection transfering the output of the block to the next block.
        /// </summary>
        public Connection OutConnection { get; private set; }
        /// <summary>
        /// Gets the connection serving the result of property.
        /// </summary>
        public Connection ResultConnection { get; private set; }
        #endregion
    }
}
