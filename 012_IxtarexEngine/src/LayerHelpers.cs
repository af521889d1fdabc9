namespace Ixtarex.Engine
{
	/// <summary>
	/// The names of the render layers that post-processes draw in (IPostProcess.RenderLayer).
	/// </summary>
	public static class LayerHelpers
	{
		/// <summary>
		/// Effects applied to the world before the UI is drawn.
		/// </summary>
		public const string LayerWorldFX = "WorldFX";

		/// <summary>
		/// Effects applied after everything else is drawn.
		/// </summary>
		public const string LayerPostFX = "PostFX";
	}
}
