namespace Ixtarex.Templates
{
	/// <summary>
	/// The kind of value a TValue holds, as its Value setter infers it.
	/// </summary>
	public enum TValueType
	{
		Null,
		Bool,
		Int32,
		Int64,
		Single,
		Decimal,
		String,
	}
}
