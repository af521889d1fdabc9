namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// What a movie says of one of its text fields (a DefineEditText tag): its rectangle, flags,
	/// colour, first text and linked class.
	/// </summary>
	public class EditTextDefinitionData
	{
		public SWFRect Bounds;
		public FlashEditTextFlags Flags;
		public Color32 TextColor;
		public string InitialText;
		public string ClassName;
	}
}
