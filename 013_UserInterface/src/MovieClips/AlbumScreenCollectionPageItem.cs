/*
 * Holds one entry of the album collection page: a character id string, render and placeholder
 * clips, chain, skill and photo icons, a progress bar with its text, and an unlock level text.
 * Refresh is its only public method.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;
using UserInterface.Components;
using Game;
using Game.DataTables;
using Game.Rewards;

namespace UserInterface.MovieClips
{
	public class AlbumScreenCollectionPageItem : Control,IFastAccess
	{
		public string characterId;
		
		public MovieClip render;
		
		public MovieClip placeholder;
		
		public MovieClip chain;
		
		public MovieClip iconSkill;
		
		public MovieClip iconPhoto;
		
		public UIProgressBar progressBar;
		
		public Textfield textProgress;
		
		
		public Textfield textUnlockLevel;
		
		/// <summary>
		/// This is an explicit interface implementation, so it can be called only through an
		/// IFastAccess reference and not through an AlbumScreenCollectionPageItem variable.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		public void Refresh()
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
