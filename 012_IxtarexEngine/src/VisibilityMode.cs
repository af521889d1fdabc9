/*
 * Visibility handling: disabled at 0, hidden, or by render layer.
 */
namespace Ixtarex.Engine
{
	public enum VisibilityMode
	{
		Disabled = 0,
		Hide,
		RenderLayer
	}
}
