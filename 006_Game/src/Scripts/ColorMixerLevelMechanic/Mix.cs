using Game.Utils;
using Ixtarex.Engine;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/Mix", false)]
    public class Mix : Component
    {
		private BallColorUtils.BallColor ballColor;

        public MaterialBallColorHandler BallMeshMaterialBallColorHandler { private get; set; }

		public MaterialBallColorHandler ParticleSystemMaterialBallColorHandler { private get; set; }

		/// <summary>
		/// Write-only; it forwards the colour to whichever of the ball mesh and particle handlers
		/// are present, and each one then refreshes its material.
		/// </summary>
		public BallColorUtils.BallColor BallColor 
		{ 
			set
			{
				this.ballColor = value;

				if (this.BallMeshMaterialBallColorHandler != null)
					this.BallMeshMaterialBallColorHandler.BallColor = value;

                if (this.ParticleSystemMaterialBallColorHandler != null)
                    this.ParticleSystemMaterialBallColorHandler.BallColor = value;
			}
        }

		/// <summary>
		/// Full once it holds a colour; closing keeps the colour, so a closed mix is still full.
		/// </summary>
		public bool IsFull => this.ballColor != BallColorUtils.BallColor.None;

		/// <summary>
		/// Closing is played by the mix's own template; the mix keeps its colour.
		/// </summary>
		public void Close()
		{
		}
	}
}
