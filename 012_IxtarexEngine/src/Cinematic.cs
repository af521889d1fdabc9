namespace Ixtarex.Engine
{
	/// <summary>
	/// A cinematic timeline: the clips and actor groups that a CinematicComponent plays.
	/// </summary>
	public class Cinematic
	{
	}
}
