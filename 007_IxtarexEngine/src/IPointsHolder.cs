namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a collider whose shape is given as a list of points: the edge and polygon colliders
	/// and the rope.
	/// </summary>
	public interface IPointsHolder
	{
	}
}
