using Ixtarex.Util;
using System;

namespace Ixtarex.Sequences
{
  /// <summary>
  /// Listed as "Set property" in the "Action" category.
  /// </summary>
  [SequenceBlock("Set property", "Action")]
  public class SetPropertyBlock : ActionBlock
  {
    #region Private fields

    /// <summary>
    /// Starts false on every new block and is not reset by the constructor.
    /// </summary>
    private bool hasTriedToResolve = false;

    /// <summary>
    /// Backing fields for InstanceName, ClassName and PropertyName.
    /// </summary>
    private InstanceField instanceName;
    private ClassField className;
    private PropertyField propertyName;

    /// <summary>
    /// One delegate per change event. typeNameChanged pairs with the ClassName property, since
    /// there is no TypeName property.
    /// </summary>
    private System.EventHandler<System.EventArgs> instanceNameChanged;
    private System.EventHandler<System.EventArgs> typeNameChanged;
    private System.EventHandler<System.EventArgs> propertyNameChanged;

    #endregion

    #region Events

    /// <summary>
    ///   Called when one of the properties is changed.
    /// </summary>
    public event System.EventHandler<System.EventArgs> InstanceNameChanged
    {
      add { instanceNameChanged += value; }
      remove { instanceNameChanged -= value; }
    }

    /// <summary>
    /// Tied to ClassName despite its name.
    /// </summary>
    public event System.EventHandler<System.EventArgs> TypeNameChanged
    {
      add { typeNameChanged += value; }
      remove { typeNameChanged -= value; }
    }

    public event System.EventHandler<System.EventArgs> PropertyNameChanged
    {
      add { propertyNameChanged += value; }
      remove { propertyNameChanged -= value; }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The Order values 1, 2 and 3 rank the instance first, then the class, then the property.
    /// </summary>
    [BlockProperty(Order = 1)]
    public InstanceField InstanceName
    { get { return instanceName; } set { instanceName = value; hasTriedToResolve = false; OnInstanceNameChanged(); } }

    /// <summary>
    /// The class named here is the type in which PropertyName is looked up.
    /// </summary>
    [BlockProperty(Order = 2)]
    public ClassField ClassName
    { get { return className; } set { className = value; hasTriedToResolve = false; OnTypeNameChanged(); } }

    /// <summary>
    ///   Gets or sets the name of the property to modify.
    /// </summary>
    [BlockProperty(Order = 3)]
    public PropertyField PropertyName
    { get { return propertyName; } set { propertyName = value; hasTriedToResolve = false; OnPropertyNameChanged(); } }

    #endregion

    #region Private fields

    /// <summary>
    ///   The `In` connection.
    /// </summary>
    public Connection InConnection { get; private set; }

    /// <summary>
    ///   The `Instance` connection.
    /// </summary>
    public Connection InstanceConnection { get; private set; }

    /// <summary>
    ///   The `Out` connection.
    /// </summary>
    public Connection OutConnection { get; private set; }

    /// <summary>
    ///   The `Value` connection.
    /// </summary>
    public Connection ValueConnection { get; private set; }

    /// <summary>
    ///   The object to set (can be a `long` or string).
    /// </summary>
    protected object obj;

    /// <summary>
    ///   The property/field to access.
    /// </summary>
    protected FieldOrPropertyInfo property;

    /// <summary>
    /// The type resolved from ClassName. It stays null until resolution succeeds.
    /// </summary>
    private System.Type classType;

    #endregion

    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="SetPropertyBlock"/> class.
    /// </summary>
    public SetPropertyBlock()
    {
      InConnection = new Connection("In", this, ConnectionType.EventIn);
      InstanceConnection = new Connection("Instance", this, ConnectionType.Data, typeof(object), true);
      ValueConnection = new Connection("Value", this, ConnectionType.Data, typeof(object));
      OutConnection = new Connection("Out", this, ConnectionType.EventOut);
      AddConnection(InConnection);
      AddConnection(InstanceConnection);
      AddConnection(ValueConnection);
      AddConnection(OutConnection);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Resolves with throwException set to false, so a block whose names do not resolve yet still
    /// initializes.
    /// </summary>
    public override void Init(IScriptContext context)
    {
      ResolveProperty(context, false);
    }

    /// <summary>
    ///   When the property name is resolved, set the value in the instance.
    /// </summary>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
      // The instance may change from run to run, so the property is found again each time.
      ResolveProperty(context);
      property.SetValue(obj, ValueConnection.GetValue<object>(context));
      result.Set(OutConnection);
    }

    public override String Text
    {
      get
      {
		return "";
      }
    }

    /// <summary>
    /// throwException defaults to true, so any caller other than Init gets an exception unless it
    /// passes false.
    /// </summary>
    protected virtual void ResolveProperty(IScriptContext context, bool throwException = true)
    {
      hasTriedToResolve = true;
      obj = InstanceConnection.Connected ? InstanceConnection.GetValue<object>(context) : instanceName?.Get(context);
      classType = obj?.GetType() ?? className?.ClassType;
      property = FieldOrPropertyInfo.Find(classType, propertyName?.Value);
      if (property == null && throwException)
        throw new SequenceException(this, string.Format("No property {0} on {1}", propertyName?.Value, classType?.FullName ?? instanceName?.Value));
    }

    /// <summary>
    ///   Called when the instance name is changed.
    /// </summary>
    protected virtual void OnInstanceNameChanged()
    {
      instanceNameChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   Called when the type name is changed.
    /// </summary>
    protected virtual void OnTypeNameChanged()
    {
      typeNameChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   Called when the property name is changed.
    /// </summary>
    protected virtual void OnPropertyNameChanged()
    {
      propertyNameChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion
  }
}
