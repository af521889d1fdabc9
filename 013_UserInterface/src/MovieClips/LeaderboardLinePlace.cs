/*
 * Declares the UITextField subclass that LeaderboardLine uses for its place field.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Game;
	using Game.Scripts;

	using UserInterface.Components;

	public class LeaderboardLinePlace : UITextField
	{
		public LeaderboardLinePlace()
		{
		}
	}
}
