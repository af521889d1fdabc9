using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Media;

namespace Ixtarex.Engine.UI.Utils
{
	/// <summary>
	/// The constructor subscribes nothing, so the two stage handlers below are never attached here.
	/// </summary>
	public class LoadingScreen : MovieClip
	{
		/// <summary>
		/// The id of the save event logged while this screen shows.
		/// </summary>
		public int saveLogEventId;

		public LoadingScreen()
		{
		}

		private void LoadingScreen_AddedToStage(object sender, EventArgs e)
		{
		}

		private void LoadingScreen_RemovedFromStage(object sender, EventArgs e)
		{
		}
	}
}
