/*
 * Guards one-time setup with the inited flag: the stage handler calls Init only while the flag is
 * false, and Init sets it, so later stage entries skip Init.
 */
namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;

	public class IconLoading : Control
	{
		private bool inited;

		public IconLoading()
		{
		}

		void IconLoading_AddedToStage(object sender, EventArgs e)
		{
			if(!inited)
				Init();
		}

		internal void Init()
		{
			inited = true;
		}
	}
}
