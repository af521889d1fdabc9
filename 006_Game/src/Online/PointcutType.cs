namespace Game.Online
{
	/// <summary>
	/// The kind of a CRM pointcut that a PointcutData carries.
	/// </summary>
	public enum PointcutType
	{
	}
}
