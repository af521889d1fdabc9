using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// What the text fields share: the fields now on a stage, the fonts they name, and the handler
    /// that the keyboard's tap is handed to.
    /// </summary>
    public class UIEventManager
    {
        private static UIEventManager instance;

        private readonly List<Textfield> textfields = new List<Textfield>();

        private readonly Dictionary<string, UIFont> fonts = new Dictionary<string, UIFont>();

        public static UIEventManager Instance
        {
            get { return instance ?? (instance = new UIEventManager()); }
        }

        /// <summary>
        /// Called when the user taps the keyboard of the field being typed into.
        /// </summary>
        public EventHandler OnKeyboardTapped;

        public void AddUITextField(Textfield textfield)
        {
            if (!this.textfields.Contains(textfield))
            {
                this.textfields.Add(textfield);
            }
        }

        public void RemoveUITextField(Textfield textfield)
        {
            this.textfields.Remove(textfield);
        }

        /// <summary>
        /// Makes a font known under its name; a later font of the same name replaces it.
        /// </summary>
        public void AddUIFont(UIFont font)
        {
            this.fonts[font.Name] = font;
        }

        /// <summary>
        /// The font known under the name, or null.
        /// </summary>
        public UIFont GetUIFont(string name)
        {
            UIFont font;
            return name != null && this.fonts.TryGetValue(name, out font) ? font : null;
        }
    }
}
