using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface
{
    /// <summary>
    /// What the UI's menu stack does with its screens (UIScreen), as against its popups.
    /// </summary>
    public static class MenuStackScreenExtensions
    {
        /// <summary>
        /// Pops the popups above the top screen, which stays on top.
        /// </summary>
        public static void PopUntilScreenMenu(this MenuStack stack)
        {
            while (stack.Count > 0 && !(stack.Top is UIScreen))
                stack.Pop();
        }
    }
}
