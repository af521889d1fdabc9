/*
 * Post-process effect contract: PostProcess renders from a source to a target render target for
 * one pass index. It sits alongside an enabled flag, a pass count, a render layer name and a flag
 * to force use of target depth.
 */
namespace Ixtarex.Engine
{
	public interface IPostProcess
	{
		void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);
		bool PostProcessEnabled {
			get;
		}

		int PostProcessPassCount {
			get;
		}

		string RenderLayer {
			get;
		}

		bool ForceUseTargetDepth {
			get;
		}
	}
}
