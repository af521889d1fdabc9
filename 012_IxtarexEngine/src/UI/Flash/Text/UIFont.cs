namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// A font that text fields name in their format: the font file under the name the movies use.
    /// </summary>
    public class UIFont : Ixtarex.Engine.Text.Font
    {
        public UIFont(string name, string fontPath)
            : base(fontPath)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The font file the native field loads.
        /// </summary>
        public string FontPath
        {
            get { return this.FilePath; }
        }
    }
}
