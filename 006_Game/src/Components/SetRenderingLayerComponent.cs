/*
 * A component that carries a base rendering layer picked from a fixed set of numbered layers.
 */
namespace Game.Components
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;

	[Component("SetRenderingLayerComponent", false)]
	public class SetRenderingLayerComponent : Component, IFastAccess
	{
		/// <summary>
		/// Values rise from Foreground at -9000 through Highlight, Bomb, Tile and PaintArea to
		/// Background at 9000.
		/// </summary>
		public enum RenderingLayer
		{
			Foreground = -9000,
			Highlight = -600,
			Bomb = -500,
			Tile = -400,
			PaintArea = -300,

			Background = 9000
		}


		private RenderingLayer baseLayer;

		public RenderingLayer BaseLayer
		{
			set
			{
			}
		}

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}
	}
}
