/*
 * Provides a UITextField for LeaderboardLine's score that also carries an icon clip through a
 * FastAccess field.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Game;
	using Game.Scripts;

	using UserInterface.Components;

	public class LeaderboardLineScore : UITextField
	{
		[FastAccess]
		public MovieClip icon;

		public LeaderboardLineScore()
		{
		}


	}
}
