namespace Ixtarex.Engine
{
	public enum SnapPointType
	{
		Male,
		Female,
		/// <summary>
		/// Both is its own value, not a bit combination of the others.
		/// </summary>
		Both,
		/// <summary>
		/// A point that snaps to a mesh's vertex: the snap component's default.
		/// </summary>
		VERTEX
	}
}
