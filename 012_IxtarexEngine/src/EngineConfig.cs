namespace Ixtarex.Engine
{
	/// <summary>
	/// What the engine is set to draw with, as the UI asks for it.
	/// </summary>
	public class EngineConfig
	{
		private static EngineConfig instance;

		public static EngineConfig Instance
		{
			get { return instance ?? (instance = new EngineConfig()); }
		}

		/// <summary>
		/// The target the UI is drawn into; null when nothing is drawn.
		/// </summary>
		public RenderTarget RenderTarget { get; set; }
	}
}
