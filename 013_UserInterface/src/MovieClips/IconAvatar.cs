/*
 * Declares a Control with four FastAccess child clips, bg, render, selection and
 * iconGoldenOutline, plus a SetIconPath method that accepts a path string.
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

	public class IconAvatar : Control
	{
		[FastAccess]
		public MovieClip bg;

		[FastAccess]
		public MovieClip render;

		[FastAccess]
		public MovieClip selection;

		[FastAccess]
		public MovieClip iconGoldenOutline;

		public IconAvatar()
		{
		}

		public void SetIconPath(string path)
		{
		}
	}
}
