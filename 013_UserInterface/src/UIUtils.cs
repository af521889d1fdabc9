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
    }
}
