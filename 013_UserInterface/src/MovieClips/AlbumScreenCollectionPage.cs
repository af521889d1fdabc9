/*
 * Lays out an album collection page as a set of public display slots: a header text field, a
 * location render clip, twelve collection item slots and left and right buttons. The class holds
 * no layout or paging logic of its own. Besides these fields it carries only the explicit
 * IFastAccess member and a static token map.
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
using UserInterface;
using UserInterface.Components;
using Game;

namespace UserInterface.MovieClips
{
	public class AlbumScreenCollectionPage : Control,IFastAccess
	{
		public UITextField header;
		
		public MovieClip locationRender;
		
		/// <summary>
		/// The twelve slots are separate named fields rather than an array, so code that walks them
		/// has to name each one from item_0 through item_11.
		/// </summary>
		public AlbumScreenCollectionPageItem item_0;
		
		public AlbumScreenCollectionPageItem item_1;
		
		public AlbumScreenCollectionPageItem item_2;
		
		public AlbumScreenCollectionPageItem item_3;
		
		public AlbumScreenCollectionPageItem item_4;
		
		public AlbumScreenCollectionPageItem item_5;
		
		public AlbumScreenCollectionPageItem item_6;
		
		public AlbumScreenCollectionPageItem item_7;
		
		public AlbumScreenCollectionPageItem item_8;
		
		public AlbumScreenCollectionPageItem item_9;
		
		public AlbumScreenCollectionPageItem item_10;
		
		public AlbumScreenCollectionPageItem item_11;
		
		public UIButton btnLeft;
		
		public UIButton btnRight;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// Static, so one dictionary from FastTokenKey to int is shared by every instance of this
		/// class rather than held per page.
		/// </summary>
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
