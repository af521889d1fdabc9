using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface
{
    /// <summary>
    /// Helpers of the options' account buttons.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// Whether a button's game-name label takes its own line above the name it shows.
        /// </summary>
        public static bool adjustGameNameFontSize;

        /// <summary>
        /// The button shows the first text over the second, on two lines.
        /// </summary>
        public static void setInfoInTwoLines(UIButton button, string first, string second)
        {
            button.textValue = first + "\n" + second;
        }

        public static int GetTextSizeFromTextField(Textfield textfield)
        {
            return textfield.TextFormat.Size;
        }

        /// <summary>
        /// The textfield shows the text of the string id.
        /// </summary>
        public static void LocalizeTextfield(Textfield textfield, string stringId)
        {
            textfield.SetText(Localization.Get(stringId));
        }

        /// <summary>
        /// The clip's child textfield at the index shows the HTML text.
        /// </summary>
        public static void SetHTML(this MovieClip clip, int index, string htmlText)
        {
            (clip.GetChildAt(index) as Textfield)?.SetHTML(htmlText);
        }

        /// <summary>
        /// The clip's child textfield at the index shows the text of the string id, then the suffix.
        /// </summary>
        public static void SetHTMLText(this MovieClip clip, int index, string stringId, string suffix)
        {
            clip.SetHTML(index, Localization.Get(stringId) + suffix);
        }
    }
}
