namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Where the pointer stands towards a button: away, over it, pressing it, or gone out of it
	/// while pressing.
	/// </summary>
	public enum ButtonState
	{
		Up,
		Over,
		Down,
		Out,
	}
}
