/*
 * Reports whether an object has a given render layer index as its effective layer.
 */
namespace Ixtarex.Engine
{
	public interface IRenderLayerable
	{
		bool HasEffectiveRenderLayer(int renderLayer);
	}
}
