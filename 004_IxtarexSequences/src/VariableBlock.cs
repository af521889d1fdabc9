using System;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   Defines a variable on a sequence.
  /// </summary>
  [SequenceBlock("Variable", "Value")]
  public class VariableBlock : ValueBlock
  {
    #region Block general properties

    /// <summary>
    ///   The `get` connection.
    /// </summary>
    public Connection ConnectionGet
    {
      // Only the getter is public, so the connection is assigned from inside the class.
      get;
      private set;
    }

    /// <summary>
    /// Private field, unlike the public ConnectionGet property.
    /// </summary>
    private Connection setConnection;

    /// <summary>
    ///   Gets the variable name.
    /// </summary>
    [BlockProperty(Order = 1)]
    public string VariableName
    {
      get { return variableName; }
      set { variableName = value; }
    }

    /// <summary>
    ///   Gets the value of the variable.
    /// </summary>
    [BlockProperty(Order = 3, Exposable = true)]
    public string InitialValue
    {
      // Kept as text. Exposable lets it be offered outside the block.
      get
      {
        return initialValueStr;
      }
      set
      {
        initialValueStr = value;
      }
    }

    /// <summary>
    /// Backing field for ValueType, the type used for the variable's value.
    /// </summary>
    private ClassField valueType;


    /// <summary>
    ///   Gets the variable type.
    /// </summary>
    [BlockProperty(Order = 2)]
    public ClassField ValueType
    {
      // Order 2 places the type between the name (1) and the initial value (3).
      get { return valueType; }
      set { valueType = value; }
    }

    /// <summary>
    ///   Sets the variable context.
    /// </summary>
    [BlockProperty(Order = 4)]
    public VariableContext Context
    {
      get { return context; }
      set { context = value; }
    }

    /// <summary>
    /// initialValueStr holds the text as entered, and initialValue holds the object form. The two
    /// are separate and can differ until the text is converted.
    /// </summary>
    private string variableName;
    private string initialValueStr;
    private object initialValue;
    private VariableContext context;

    #endregion

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="VariableBlock"/> class.
    /// </summary>
    public VariableBlock()
    {
    }

    #endregion

    #region Events handlers
    /// <summary>
    /// Matches EventHandler&lt;EventArgs&gt;, so it can be attached to change events.
    /// </summary>
    private void VariableBlock_Changed(object sender, System.EventArgs e)
    {

    }
    #endregion

    /// <summary>
    ///   Gets the name of the variable.
    /// </summary>
    public override string Name
    { get { return variableName; } }

    /// <summary>
    /// Gets a value indicating whether this instance can be modified.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance can be modified; otherwise, <c>false</c>.
    /// </value>
    public override bool CanWrite
    { get; }

    /// <summary>
    ///   The scope the variable lives in; the sequence's unless the block names another.
    /// </summary>
    private VariableContext Scope => context == VariableContext.Extern ? VariableContext.Sequence : context;

    #region Methods

    /// <summary>
    /// Initializes this object instance.
    /// </summary>
    public override void Init()
    {
      ConnectionGet = new Data("Get", this, null, typeof(object));
      setConnection = new Connection("Set", this, ConnectionType.EventIn);
      AddConnection(ConnectionGet);
      AddConnection(setConnection);
    }

    /// <summary>
    ///   Initiialize the <see cref="SimpleBlock"/> values and properties using the local scope in the given context.
    /// </summary>
    public override void Init(IScriptContext context)
    {
      InitVariable(context, initialValue ?? initialValueStr);
    }

    /// <summary>
    ///   Initializes the instance value.
    /// </summary>
    /// <param name="scriptContext">The script context.</param>
    /// <param name="value">The value.</param>
    public void InitVariable(IScriptContext scriptContext, object value)
    {
      scriptContext.InitVariable(variableName, value, Scope);
    }

    /// <summary>
    ///   Sets the specified string value (e.g. when compiling)
    /// </summary>
    /// <param name="scriptContext">The script context.</param>
    /// <param name="value">The value.</param>
    public override void Set(IScriptContext scriptContext, System.Object value)
    {
      scriptContext.SetVariable(variableName, value, Scope);
    }
    #endregion
  }
}
