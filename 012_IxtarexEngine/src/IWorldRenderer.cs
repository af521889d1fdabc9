namespace Ixtarex.Engine
{
	public interface IWorldRenderer
	{
		/// <summary>
		/// filter is a RenderFilter bit set; pass RenderFilter.All to draw every category.
		/// </summary>
		void Render(RenderInfo renderInfo, RenderTarget target, RenderFilter filter, int techniqueMapId, GameObject root);

		/// <summary>
		/// Orders the objects of the layer that the camera sees for drawing.
		/// </summary>
		void SortRenderList(CameraComponent camera, RenderInfo renderInfo, World.RenderLayer layer);

		/// <summary>
		/// Draws the loading screen while a level loads.
		/// </summary>
		void RenderLoading();

		/// <summary>
		/// Draws what the camera sees into an image file of the given size (a height of 0 keeps
		/// the screen's aspect ratio).
		/// </summary>
		void TakeScreenShot(CameraComponent camera, string fileName, int width, int height, bool menuVisible);
	}
}
