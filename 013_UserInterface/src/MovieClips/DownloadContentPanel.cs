/*
 * Gathers the controls of a downloadable content panel. These are description, download-all and
 * progress texts; cancel, yes and download-all buttons; a progress bar; a dots clip; a render
 * clip; and a DLC icon.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;
using Game;

namespace UserInterface.MovieClips
{
	public class DownloadContentPanel : Control,IFastAccess
	{
		public Textfield textDesc;
		
		public Textfield textDownloadAll;
		
		public Textfield textProgress;
		
		public UIButton btnCancel;
		
		public UIButton btnYes;
		
		public UIButton btnDownloadAll;
		
		public UIProgressBar progressBar;
		
		public MovieClip dots;
		
		public MovieClip render;
		
		public MovieClip iconDLC;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
