using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What changed about the scene's nodes since a frame was last drawn, as a render pass reads it
	/// (RenderInfo.ConsumeState).
	/// </summary>
	[Flags]
	public enum SceneNodeDirtyState
	{
		None = 0,
		/// <summary>
		/// A node was shown or hidden.
		/// </summary>
		Visibility = 1,
		/// <summary>
		/// The bits that tell of visibility.
		/// </summary>
		VisibilityMask = Visibility,
	}
}
