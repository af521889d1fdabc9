namespace Ixtarex.Engine
{
	/// <summary>
	/// Whether the core's field shows set text or takes typed text; same order as TextfieldType.
	/// </summary>
	public enum NativeTextfieldType
	{
		Dynamic,
		Input,
	}
}
