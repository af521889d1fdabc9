namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a component that stands for a node of an imported COLLADA scene (a material of the
	/// imported file). Nothing asks more of it than that it is one.
	/// </summary>
	public interface IColladaNodeComponent
	{
	}
}
