
namespace Ixtarex.Sequences
{
	[SequenceBlock("Running", "Behaviour Tree/Leaf")]
	public class RunningBlock : ActionBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public RunningBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		[BlockProperty]
		public override string Name
		{
			set
			{
				// Read before base.Name changes so the event carries the previous value. The event
				// fires even if the name is unchanged.
				string oldValue = Name;
				base.Name = value;
				OnNameChanged(oldValue, Name);
			}
		}

		// Event raised when the Name property is changed
		public event PropertyChangedEventHandler NameChanged;

		protected virtual void OnNameChanged(string oldValue, string newValue)
		{
			// A null delegate means nobody subscribed.
			if (NameChanged != null)
				NameChanged(this, new PropertyChangedEventArgs("Name", oldValue, newValue));
		}

		// implementation of Block contract
		public override string Text
		{
			get
			{
				return "Running";
			}
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// A leaf of a behaviour tree: its result is running; the flow goes on through its output.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(OutConnection, BehaviorTreeFlowResult.Running);
		}

	}
}
