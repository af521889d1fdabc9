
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
		/// Finishes on every call and ignores input and context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}

	}
}
