namespace Game.Transitions.Builder
{
	/// <summary>
	/// The space a transitioned position or rotation is read and written in.
	/// </summary>
	public enum ReferenceMode
	{
		Local,
		World,
	}
}
