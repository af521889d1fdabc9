namespace Ixtarex.Sequences
{
	/// <summary>
	/// The object a sequence host runs for: its id, which event blocks name, and its sequence.
	/// </summary>
	public interface IScriptComponent : IScriptContext
	{
		string Id { get; }

		Sequence Sequence { get; }
	}
}
