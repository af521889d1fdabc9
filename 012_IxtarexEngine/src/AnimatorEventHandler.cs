namespace Ixtarex.Engine
{
	/// <summary>
	/// Handles an event that an animation raises while it plays.
	/// </summary>
	public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);
}
