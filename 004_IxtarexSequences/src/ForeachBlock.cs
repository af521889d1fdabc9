namespace Ixtarex.Sequences
{
	[SequenceBlock("Foreach", "Action")]
	public class ForeachBlock : ActionBlock
	{
		Connection inConnection;
		Connection outConnection;
		Connection parameterConnection;
		Connection foreachConnection;
		Connection objectConnection;

		// constructors
		public ForeachBlock()
		{
			AddConnection(inConnection = new Connection("In", this, ConnectionType.EventIn));
			AddConnection(outConnection = new Connection("Out", this, ConnectionType.EventOut));
			AddConnection(parameterConnection = new Connection("Parameter", this, ConnectionType.Data, typeof(System.Collections.IEnumerable)));
			AddConnection(foreachConnection = new Connection("Foreach", this, ConnectionType.EventOut));
			AddConnection(objectConnection = new Connection("Object", this, ConnectionType.Data, typeof(object)));
		}

		public override void Init(IScriptContext context)
		{
			// Keeps the ActionBlock initialisation before any setup of its own.
			base.Init(context);
			// Each item runs as a flow of its own, which the context starts.
			EventTriggered -= context.scriptContext_EventTriggered;
			EventTriggered += context.scriptContext_EventTriggered;
		}

		public event EventTriggeredEventHandler EventTriggered;

		/// <summary>
		/// One event an item of the collection, carrying the item; then the flow goes on after the
		/// block.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			foreach (var item in parameterConnection.GetValue<System.Collections.IEnumerable>(context))
				EventTriggered?.Invoke(this, new EventTriggeredEventArgs(foreachConnection, null, new System.Collections.Generic.Dictionary<Connection, object> { { objectConnection, item } }));
			result.Set(outConnection);
		}
	}
}
