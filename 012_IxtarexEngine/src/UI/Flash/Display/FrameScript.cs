using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Code a movie clip runs on one of its frames: Init once when the frame is entered, Update on
	/// each advance while the clip stays on it.
	/// </summary>
	public class FrameScript
	{
		private readonly Action init;
		private readonly Action update;

		public FrameScript(Action init, Action update = null)
		{
			this.init = init;
			this.update = update;
		}

		public void Init()
		{
			init?.Invoke();
		}

		public void Update()
		{
			update?.Invoke();
		}

		public static implicit operator FrameScript(Action init)
		{
			return new FrameScript(init);
		}
	}
}
