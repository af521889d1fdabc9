using System;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// The shared ticker's step: milliseconds since the previous tick and since the ticker began.
	/// </summary>
	public class TickEventArgs : EventArgs
	{
		private readonly long dt;
		private readonly long elapsedMilliseconds;

		public TickEventArgs(long dt, long elapsedMilliseconds)
		{
			this.dt = dt;
			this.elapsedMilliseconds = elapsedMilliseconds;
		}
	}
}
