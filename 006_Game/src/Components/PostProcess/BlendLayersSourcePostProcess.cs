/*
 * A post-process component, listed under the graphics post-process menu, that carries a render
 * layer name, a render target and a material, and reports one pass to the post-process chain.
 */
namespace Game.Components.PostProcess
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;

	[Component("Graphics/Post Process/BlendLayersSource", false)]
	public class BlendLayersSourcePostProcess : Component, IPostProcess, System.IDisposable, IFastAccess
	{
		private string renderLayer;

		private RenderTarget renderTarget;

		public bool PostProcessEnabled { get; }

		public int PostProcessPassCount
		{
			get;
		} = 1;

		public string RenderLayer
		{
			get => this.renderLayer;
			set => this.renderLayer = value;
		}

		public bool ForceUseTargetDepth { get; }

		/// <summary>
		/// Outside code can read the render target, but only this class can replace it.
		/// </summary>
		public RenderTarget RenderTarget { get => this.renderTarget; private set => this.renderTarget = value; }

		private Material material;

		public void Dispose()
		{
		}

		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
		}
	}
}
