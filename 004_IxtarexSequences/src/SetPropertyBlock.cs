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
      add{ }
      remove{ }
    }

    /// <summary>
    /// Tied to ClassName despite its name.
    /// </summary>
    public event System.EventHandler<System.EventArgs> TypeNameChanged
    {
      add { }
      remove { }
    }

    public event System.EventHandler<System.EventArgs> PropertyNameChanged
    {
      add { }
      remove { }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The Order values 1, 2 and 3 rank the instance first, then the class, then the property.
    /// </summary>
    [BlockProperty(Order = 1)]
    public InstanceField InstanceName
    { set { } }

    /// <summary>
    /// The class named here is the type in which PropertyName is looked up.
    /// </summary>
    [BlockProperty(Order = 2)]
    public ClassField ClassName
    { set { } }

    /// <summary>
    ///   Gets or sets the name of the property to modify.
    /// </summary>
    [BlockProperty(Order = 3)]
    public PropertyField PropertyName
    { set { } }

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
    }

    /// <summary>
    ///   Called when the instance name is changed.
    /// </summary>
    protected virtual void OnInstanceNameChanged()
    {
    }

    /// <summary>
    ///   Called when the type name is changed.
    /// </summary>
    protected virtual void OnTypeNameChanged()
    {
    }

    /// <summary>
    ///   Called when the property name is changed.
    /// </summary>
    protected virtual void OnPropertyNameChanged()
    {
    }

    #endregion
  }
}
