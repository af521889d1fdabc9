namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// The flags of a movie's text field, named as the movie format names them; FONTHEIGHT is in
	/// twips.
	/// </summary>
	public struct FlashEditTextFlags
	{
		public bool HAS_LAYOUT;
		public FlashEditTextAlign ALIGN;
		public bool HasTextColor;
		public bool BOLD;
		public bool ITALIC;
		public int FONTHEIGHT;
		public bool MULTILINE;
		public bool WORDWRAP;
		public bool PASSWORD;
		public bool AUTOSIZE;
		public bool NOEDIT;
	}
}
