namespace Ixtarex.Sequences
{
	/// <summary>
	/// A state of a state machine, known by its name.
	/// </summary>
	public interface State
	{
		string Name { get; }
	}
}
