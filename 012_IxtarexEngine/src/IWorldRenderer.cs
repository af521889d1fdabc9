namespace Ixtarex.Engine
{
	public interface IWorldRenderer
	{
		/// <summary>
		/// filter is a RenderFilter bit set; pass RenderFilter.All to draw every category.
		/// </summary>
		void Render(RenderInfo renderInfo, RenderTarget target, RenderFilter filter, int techniqueMapId, GameObject root);
	}
}
