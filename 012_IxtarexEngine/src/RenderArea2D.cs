namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks its object's mesh as a 2D area that is rendered.
	/// </summary>
	[Component("Graphics/RenderArea2D", false)]
	public class RenderArea2D : Component
	{
	}
}
