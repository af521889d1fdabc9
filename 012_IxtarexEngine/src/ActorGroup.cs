namespace Ixtarex.Engine
{
	/// <summary>
	/// The group of tracks of a cinematic that animate one game object.
	/// </summary>
	public class ActorGroup
	{
	}
}
