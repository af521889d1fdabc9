namespace Ixtarex.Engine.UI.Diagnostics
{
	/// <summary>
	/// The diagnostic switches that the engine reads, set from the debug menu.
	/// </summary>
	public class DebugInfo
	{
		public static DebugInfo Instance { get; } = new DebugInfo();

		/// <summary>
		/// While set, the irradiance manager admits material providers without checking their
		/// materials.
		/// </summary>
		[Debug("Rendering")]
		public bool DisableMaterialProviders { get; set; }
	}
}
