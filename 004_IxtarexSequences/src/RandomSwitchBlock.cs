using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
  /// <summary>
  /// The first string names the block and the second its category, shared with the other "Action"
  /// blocks.
  /// </summary>
  [SequenceBlock("Random switch", "Action")]
  public class RandomSwitchBlock : ActionBlock
  {
    /// <summary>
    /// Number of output connections, the backing value for Count.
    /// </summary>
    private int count;

    /// <summary>
    /// Backing delegate for CountChanged.
    /// </summary>
    private System.EventHandler<System.EventArgs> countChanged;

    #region Events

    /// <summary>
    ///   Called when the number of outputs is changed.
    /// </summary>
    public event System.EventHandler<System.EventArgs> CountChanged
    {
      add { countChanged += value; }
      remove { countChanged -= value; }
    }

    #endregion

    #region Properties

    /// <summary>
    ///   Gets or sets the number of output connections.
    /// </summary>
    [BlockProperty]
    public int Count
    {
      set { count = value; OnCountChanged(); }
    }

    #endregion

    #region Private fields

    /// <summary>
    /// The single entry connection.
    /// </summary>
    private Connection inConnection;
    /// <summary>
    /// One connection per output, so its length should follow Count.
    /// </summary>
    private IEnumerable<Connection> outConnections;
    /// <summary>
    /// Source of the random choice between the outputs.
    /// </summary>
    private Random rand;

    #endregion

    #region Constructors

    /// <summary>
    ///   Initializes a new <see cref="RandomSwitchBlock"/>object.
    /// </summary>
    public RandomSwitchBlock()
    {
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Matches EventHandler&lt;EventArgs&gt;, so it can be attached to CountChanged or to the other
    /// change events.
    /// </summary>
    private void RandomSwitchBlock_Changed(object sender, System.EventArgs e)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    ///   Called when the number of outputs is changed.
    /// </summary>
    protected virtual void OnCountChanged()
    {
      // One output a count, Out1 to OutN.
      outConnections = AddOutputs(Enumerable.Range(1, count).Select(index => "Out" + index));
      countChanged?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    ///   Initializes this object instance.
    /// </summary>
    public override void Init()
    {
      inConnection = AddConnection("In", ConnectionType.EventIn);
      OnCountChanged();
    }

    /// <summary>
    ///   Initiialize the <see cref="SimpleBlock"/> values and properties using the local scope 
    ///   in the given context.
    /// </summary>
    public override void Init(IScriptContext context)
    {
      rand = new Random();
    }

    /// <summary>
    ///   Executes this block and continue on the connection that has been chosen randomly.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <param name="context">The context.</param>
    /// <param name="result">The result.</param>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
      var outputs = outConnections.ToList();
      result.Set(outputs.Count == 0 ? null : outputs[rand.Next(outputs.Count)]);
    }

    #endregion
  }
}
