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
    { set{ } }

    /// <summary>
    ///   Gets the value of the variable.
    /// </summary>
    [BlockProperty(Order = 3, Exposable = true)]
    public string InitialValue
    {
      // Kept as text. Exposable lets it be offered outside the block.
      set
      {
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
      set{ }
    }

    /// <summary>
    ///   Sets the variable context.
    /// </summary>
    [BlockProperty(Order = 4)]
    public VariableContext Context
    {
      set{ }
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
    { get; }

    /// <summary>
    /// Gets a value indicating whether this instance can be modified.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance can be modified; otherwise, <c>false</c>.
    /// </value>
    public override bool CanWrite
    { get; }

    #region Methods

    /// <summary>
    /// Initializes this object instance.
    /// </summary>
    public override void Init()
    {
    }

    /// <summary>
    ///   Initiialize the <see cref="SimpleBlock"/> values and properties using the local scope in the given context.
    /// </summary>
    public override void Init(IScriptContext context)
    {
    }

    /// <summary>
    ///   Initializes the instance value.
    /// </summary>
    /// <param name="scriptContext">The script context.</param>
    /// <param name="value">The value.</param>
    public void InitVariable(IScriptContext scriptContext, object value)
    {

    }

    /// <summary>
    ///   Sets the specified string value (e.g. when compiling)
    /// </summary>
    /// <param name="scriptContext">The script context.</param>
    /// <param name="value">The value.</param>
    public override void Set(IScriptContext scriptContext, System.Object value)
    {
    }
    #endregion
  }
}
