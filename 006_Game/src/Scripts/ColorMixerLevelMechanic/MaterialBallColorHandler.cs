/*
 * Turns a chosen ball colour into a material property value. It looks the colour up in a
 * `ValueByBallColorContainer` and hands the result to an `IMaterialPropertyHandler`. Setting
 * `BallColor` reapplies at once, and while started the handler also reapplies whenever the
 * container reports a change.
 */
using System;
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/MaterialBallColorHandler", false)]
    public class MaterialBallColorHandler : Component
    {
		private BallColorUtils.BallColor ballColor;

		public IMaterialPropertyHandler MaterialPropertyHandler { private get; set; }

		public ValueByBallColorContainer ValueByBallColorContainer { private get; set; }

		public BallColorUtils.BallColor BallColor
		{
			private get
			{
				return this.ballColor;
			}
			set
			{
				this.ballColor = value;
                // Reapplies on every assignment, so callers never need a separate refresh after
                // changing the colour.
                this.UpdateMaterialPropertyHandler();
			}
		}

		public override void OnStart()
		{
			this.ListenBallColorContainer(true);
			base.OnStart();
		}

		public override void OnStop()
		{
			this.ListenBallColorContainer(false);
			base.OnStop();
		}

		public void UpdateMaterialPropertyHandler()
		{
			// Returns silently while either collaborator is still unassigned, so setting a colour
			// early is harmless.
			if (this.MaterialPropertyHandler == null ||
               this.ValueByBallColorContainer == null)
                return;

			bool colorContained = this.ValueByBallColorContainer.ContainsBallColor(this.BallColor);
			if (!colorContained)
			{
				// The handler keeps whatever value it last received.
				Log.Warning("The selected ball color '" + this.BallColor + "' was not included in the container.");
				return;
			}

			object materialPropertyValue = this.ValueByBallColorContainer.GetValueByBallColor(this.BallColor);
			// The value is stored before the update call because the handler applies its stored
			// value, not an argument.
			this.MaterialPropertyHandler.MaterialPropertyValue = materialPropertyValue;
			this.MaterialPropertyHandler.UpdateMaterialComponentProperty();
		}

		private void ListenBallColorContainer(bool listen)
		{
			if (this.ValueByBallColorContainer == null)
				return;
			// Assigning rather than adding makes this the container's only listener, and stopping
			// clears the slot even if another object set it.
			this.ValueByBallColorContainer.OnContainerChanged = listen ? new Action(this.UpdateMaterialPropertyHandler) : null;
		}
	}
}
