using Ixtarex.Engine;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// An embedded animator whose events a test sends by hand, as the native core would.
	/// </summary>
	class AnimatorEvents : EmbeddedAnimatorComponent
	{
		public void Send(string eventName)
		{
			RaiseAnimatorEvent(new AnimatorEventArgs(eventName, 0f));
		}
	}
}
