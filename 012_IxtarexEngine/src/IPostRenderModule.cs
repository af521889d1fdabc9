/*
 * Post-render hook: IsPostRenderActive checks a frame's render info. PostRender draws from a
 * source to a destination target through a pass creator, with an optional root object.
 */
namespace Ixtarex.Engine
{
	public interface IPostRenderModule
	{
		bool IsPostRenderActive(RenderInfo renderInfo);
		void PostRender(IRenderPassCreator passCreator, RenderInfo renderInfo, RenderTarget src, RenderTarget dest, RenderFilter filter, GameObject root = null);
	}
}
