namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// Marks a block that obtains an object (a game object, a component) for the blocks linked to
	/// it.
	/// </summary>
	public interface IObtainer
	{
	}
}
