namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.Device;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;
	using Game.Scripts.DataTables;
	using Game.Scripts.DataTables.Models;
	using Game.Scripts.Tremor;
	using Game.Scripts.MonoScriptables;
	using Game.Scripts.Utils;

	/// <summary>
	/// Avatar icon control made of background, render, selection and golden-outline child clips.
	/// </summary>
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
