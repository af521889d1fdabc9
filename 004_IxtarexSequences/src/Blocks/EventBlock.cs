using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// An entry point of a sequence: a named event sent to a target starts the flow at its output.
	/// </summary>
	[SequenceBlock("Event", "Event")]
	public class EventBlock : ActionBlock
	{
		/// <summary>
		/// Hosts subscribe here; the block calls it when its event fires.
		/// </summary>
		public EventTriggeredEventHandler EventTriggered;

		public EventBlock()
		{
			Outputs = new Connection("Out", this, ConnectionType.EventOut);
			AddConnection(new Connection("trigger", this, ConnectionType.EventIn));
			AddConnection(Outputs);
		}

		/// <summary>
		/// A block that names no host belongs to the host that initialises it.
		/// </summary>
		public override void Init(IScriptContext context)
		{
			if (string.IsNullOrEmpty(HostId) && context is BaseHost)
				HostId = ((BaseHost)context).Owner?.Id;
		}

		/// <summary>
		/// The "Start" event fires when the sequence starts.
		/// </summary>
		public override void OnStart()
		{
			if (EventName == "Start")
				Trigger(this);
		}

		/// <summary>
		/// The output the flow leaves through when the event fires.
		/// </summary>
		public Connection Outputs { get; private set; }

		[BlockProperty(Order = 1)]
		public string EventName { get; set; }

		[BlockProperty(Order = 2)]
		public string Target { get; set; }

		/// <summary>
		/// The id of the host whose events the block listens to.
		/// </summary>
		[BlockProperty(Order = 3)]
		public string HostId { get; set; }

		/// <summary>
		/// True for the event that runs when the state is left.
		/// </summary>
		[BlockProperty(Order = 4)]
		public bool IsExitState { get; set; }

		public Dictionary<Connection, object> Properties { get; set; } = new Dictionary<Connection, object>();

		public IEnumerable<Connection> OutConnections => Connections.Where(connection => connection.Type == ConnectionType.EventOut && connection.Connected);

		/// <summary>
		/// Fires the event: the flow leaves through the output.
		/// </summary>
		public void Trigger(object sender)
		{
			EventTriggered?.Invoke(sender, new EventTriggeredEventArgs(Outputs, null, Properties));
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(Outputs);
		}
	}
}
