using System;
using Game.Characters.Actions;
using Game.Audio;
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
	/// Each time this is added to the stage it builds a new clip and plays the sound again.
	/// </summary>
	[RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
	public class Encouragement_Small : UserInterface.MovieClips.EncouragementText
	{
		
		public Encouragement_Small()
		{
			base.AddedToStage += Encouragement_Small_AddedToStage;
		}

		private void Encouragement_Small_AddedToStage(object sender, EventArgs e)
		{
			CreateText();
			PlaySfx();
		}

		private void CreateText()
		{
			MovieClip display = new MovieClip(this.GetLinkedDisplayObject("SingleBrick"));
			// Both labels are requested in this order on the same clip.
			display.PlayMovieClip("pre");
			display.PlayMovieClip("loopNotEnough");
			// The END of the created clip removes this whole control, so Parent must still be set
			// at that moment.
			display.AddEventListener(AnimationEvent.END, movie => this.Parent.RemoveChild(this));
		}
		
		private void PlaySfx()
		{
			SingletonMono<SfxController>.Instance.PlaySfx(SfxName.NoEncouragement);
		}
	}
}
