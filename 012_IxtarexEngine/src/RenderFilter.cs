namespace Ixtarex.Engine
{
	/// 
	/// Defines types of rendering for filters, such as global usage or 3D scene usage.
	/// 
	public enum RenderFilter
	{
		ClearColor = (1 << 0),
		Scene3D = (1 << 1),
		DrawDebug3D = (1 << 2),
		DrawDebug2D = (1 << 3),
		PostProcess = (1 << 4),
		DrawEditorOnly = (1 << 5),
		DrawDebugCulling = (1 << 6),
		/// <summary>
		/// All sets every positive int bit, so it also covers flags added later.
		/// </summary>
		All = 0x7fffffff
	}
}
