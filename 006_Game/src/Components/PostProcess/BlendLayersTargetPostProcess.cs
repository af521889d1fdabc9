/*
 * A post-process component, listed under the graphics post-process menu, that carries a render
 * layer name, a link to a BlendLayersSourcePostProcess, a fade value and two materials, and
 * reports one pass to the post-process chain.
 */
namespace Game.Components.PostProcess
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;

	[Component("Graphics/Post Process/BlendLayersTarget", false)]
	public sealed class BlendLayersTargetPostProcess : Component, IPostProcess, System.IDisposable, IFastAccess
	{
		private string renderLayer;

		private BlendLayersSourcePostProcess sourceLayer;

		private float fade;

		private Material material;

		private Material passThrough;

		public bool PostProcessEnabled { get; }

		public int PostProcessPassCount { get; } = 1;

		public string RenderLayer { get => this.renderLayer; set => this.renderLayer = value; }

		public bool ForceUseTargetDepth { get; }

		/// <summary>
		/// Write-only: outside code can set the linked source and the fade, but only this class
		/// reads them.
		/// </summary>
		public BlendLayersSourcePostProcess SourceLayer { set => this.sourceLayer = value; }

		public float Fade { set => this.fade = value; }

		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
		}

		public void Dispose()
		{
		}

		private void UpdateMaterial()
		{
		}

		private void DisposeMaterial()
		{
		}

		private void material_DataChanged()
		{
		}

		private void UpdateMaterialParameters()
		{
		}
	}
}
