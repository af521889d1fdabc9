/*
 * Shows a compensation entry for one character, built from the CharacterData passed to the
 * constructor and kept in a private field. Handlers run when the item is added to or removed from
 * the stage. A CancellationTokenSource field is held, which is the standard library type for
 * signalling cancellation to work that has already started.
 */
using System.Runtime.CompilerServices;
using System;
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
using System.Threading;
using Game.DataTables;
using static Ixtarex.Engine.Resources;

namespace UserInterface.MovieClips
{
	public class CharacterCompensationItem : Control,IFastAccess
	{
		private CharacterData characterData;
		
		private CancellationTokenSource cancellationTokenSource;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// The parameter is named charId but has type CharacterData, so callers pass the whole data
		/// object and not an id.
		/// </summary>
		public CharacterCompensationItem(CharacterData charId)
		{
		}
		
		private void CharacterCompensationItem_RemovedFromStage(object sender, EventArgs e)
		{
		}
		
		private void CompensationCharacter_AddedToStage(object sender, EventArgs e)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
