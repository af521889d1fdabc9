namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Game;
	using Game.Scripts;
	using Game.Scripts.DataTables;

	using UserInterface.Components;

	/// <summary>
	/// Text field for a row's place in LeaderboardLine.
	/// </summary>
	public class LeaderboardLinePlace : UITextField
	{
		public LeaderboardLinePlace()
		{
		}
	}
}
