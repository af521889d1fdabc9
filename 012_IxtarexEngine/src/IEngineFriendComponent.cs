namespace Ixtarex.Engine
{
	/// <summary>
	/// What the engine calls on a component, and nothing else should: it is attached to its game
	/// object, and detached from it.
	/// </summary>
	public interface IEngineFriendComponent
	{
		void Attach();

		void Detach();
	}
}
