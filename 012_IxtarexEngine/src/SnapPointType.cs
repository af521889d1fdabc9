namespace Ixtarex.Engine
{
	public enum SnapPointType
	{
		Male,
		Female,
		/// <summary>
		/// Both is its own value, not a bit combination of the others.
		/// </summary>
		Both
	}
}
