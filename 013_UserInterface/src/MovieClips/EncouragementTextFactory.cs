using Game.Characters.Actions;
using Game.GameModes;
using Game.VFX;
using Game.GridSystem.Controllers;
using Game.GridSystem.Repositionning;
using Game.GridSystem.Systems;
using Game.VFX.VFXActorBehaviors;
using Ixtarex.Aspects;
using Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Game.GridSystem;
using Game.GridSystem.Repositionning.Concretes;
using Ixtarex.Collections.Grids;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using AppCode.ServerCommunication.NetworkStartUp;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Game.Characters;
using Game.Characters.Actions.Concretes;
using Game.DataTables;
using Game.Rewards;
using Game.Skins;
using Game.UI;
using Game.UI.EventPopups;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips.Buttons;

namespace UserInterface.MovieClips
{
	/// <summary>
	/// Has no fields and no behavior beyond a parameterless constructor, so an instance holds no
	/// state.
	/// </summary>
	public class EncouragementTextFactory
	{
		
	
		public EncouragementTextFactory()
		{
			
		}
	}
}
