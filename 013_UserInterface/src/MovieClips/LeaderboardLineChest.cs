/*
 * Declares the MovieClip type used for LeaderboardLine's chest child, with only a parameterless
 * constructor.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;

	public class LeaderboardLineChest : MovieClip
	{
		public LeaderboardLineChest()
		{
		}
	}
}
