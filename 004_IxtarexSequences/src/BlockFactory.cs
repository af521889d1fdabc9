namespace Ixtarex.Sequences
{
	/// <summary>
	/// Makes a new block of a template's type.
	/// </summary>
	public delegate Block BlockFactory();
}
