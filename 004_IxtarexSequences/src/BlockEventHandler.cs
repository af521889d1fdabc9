namespace Ixtarex.Sequences
{
	/// <summary>
	/// Event delegate for blocks added to, changed in or removed from a sequence
	/// </summary>
	public delegate void BlockEventHandler(object sender, BlockEventArgs e);
}
