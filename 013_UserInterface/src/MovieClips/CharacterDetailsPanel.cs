/*
 * Groups the parts of a character details panel: a skill icon, a description text, and a progress
 * bar paired with a text field for its progress. The panel adds no logic beyond the explicit
 * IFastAccess member.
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

namespace UserInterface.MovieClips
{
	public class CharacterDetailsPanel : Control,IFastAccess
	{
		public MovieClip iconSkill;
		
		public Textfield textDesc;
		
		public Textfield textProgress;
		
		public UIProgressBar progressBar;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
