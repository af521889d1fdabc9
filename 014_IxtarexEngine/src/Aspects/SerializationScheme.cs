namespace Ixtarex.Aspects
{
	/// <summary>
	/// How a member marked <see cref="Serializable"/> is written and read.
	/// </summary>
	public enum SerializationScheme
	{
		/// <summary>
		/// Through the class's fast access (IFastAccess.SetFastValue).
		/// </summary>
		FastAccess,
	}
}
