namespace Game.Utils
{
	/// <summary>
	/// Where a saved member is written (TargetStorageAttribute); Both is the default.
	/// </summary>
	public enum TargetStorageType
	{
		Both
	}
}
