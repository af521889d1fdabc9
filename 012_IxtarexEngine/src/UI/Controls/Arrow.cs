namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// An arrow button; a button logs its pointer's comings and goings when it is one.
	/// </summary>
	public class Arrow : Button
	{
	}
}
