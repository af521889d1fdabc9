namespace Ixtarex.Engine.UI
{
	/// <summary>
	/// The UI shown over every world while no SWF component runs; a starting SWFComponent
	/// unpauses and hides it.
	/// </summary>
	public class UIManager
	{
		public static UIManager instance { get; private set; }

		public bool Paused { get; set; }

		public bool Visible { get; private set; } = true;

		public UIManager()
		{
			instance = this;
		}

		public void Hide()
		{
			Visible = false;
		}
	}
}
