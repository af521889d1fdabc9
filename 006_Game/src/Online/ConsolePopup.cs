using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// A short debug message shown for duration seconds; headless, it goes to the log.
	/// </summary>
	public class ConsolePopup
	{
		private string text;
		private Color color;

		public float duration = 2.0f;

		public void SetText(string text)
		{
			this.text = text;
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public void Spawn()
		{
			Ixtarex.Logs.Log.Info("[console] " + text);
		}
	}
}
