/*
 * Declares a class whose only member is an empty parameterless constructor, so creating one sets
 * up no state and has no effect.
 */
using Game.VFX;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Game.Characters;
using Game.DataTables;
using Game.Rewards;
using UserInterface.Buttons;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	public class EncouragementTextFactory
	{
		
	
		public EncouragementTextFactory()
		{
			
		}
	}
}
