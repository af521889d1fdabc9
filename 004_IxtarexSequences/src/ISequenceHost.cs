namespace Ixtarex.Sequences
{
	/// <summary>
	/// Runs a sequence: set it, then step through it or let it run.
	/// </summary>
	public interface ISequenceHost
	{
		Sequence Sequence { get; }

		void SetSequence(Sequence sequence);

		bool Step();

		void Resume();
	}
}
