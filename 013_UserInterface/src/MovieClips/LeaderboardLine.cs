/*
 * Lays out one leaderboard row from FastAccess children: a hitzone, a bg clip, a score field, a
 * name text field, a place field, a chest clip and a profile icon. The constructor takes the row's
 * user data, a rank group, whether the row is the player's, avatar data and a score indicator tag.
 */
namespace UserInterface.MovieClips
{
	using System.Collections.Generic;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;
	
	using Game;
	using Game.Leaderboard;
	using Game.DataTables;
	using UserInterface.Screens;
	using static UserInterface.Screens.Leaderboard;
	using static UserInterface.Screens.Narrative;

	public class LeaderboardLine : Control
	{
		[FastAccess]
		public MovieClip hitzone;

		[FastAccess]
		public MovieClip bg;

		[FastAccess]
		public LeaderboardLineScore score;

		[FastAccess]
		public Textfield textName;
		
		[FastAccess]
		public LeaderboardLinePlace place;

		[FastAccess]
		public LeaderboardLineChest chest;

		[FastAccess]
		public IconProfile iconProfile;

		public LeaderboardLine(UserData userData, int rankGroup, bool isPlayer, IEnumerable<AvatarData> avatarDatas, string scoreIndicatorTag) 
		{
		}
	}
}
