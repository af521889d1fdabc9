// Stand-in for the property panel of the editor host, which is not part of this program (see
// Application): the panel shows the properties of the selected objects and reads them again when
// told that their values changed. No panel is shown here, so there is nothing to read again.
namespace Ixtarex.Engine.Editor
{
	/// <summary>
	/// The editor host's property panel.
	/// </summary>
	public class EditorProperties
	{
		public static readonly EditorProperties Instance = new EditorProperties();

		/// <summary>
		/// Tells the panel that the values it shows may have changed.
		/// </summary>
		public void InvalidateValues()
		{
		}
	}
}
