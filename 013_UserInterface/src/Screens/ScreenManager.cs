using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen navigation as the top bar's slots read it: the screen being entered, by whose
    /// type a slot shows or hides, and whether the build is the second retail version.
    /// </summary>
    public class ScreenManager
    {
        public static ScreenManager Instance { get; } = new ScreenManager();

        /// <summary>
        /// The screen the navigation goes to: the menu stack's target menu.
        /// </summary>
        public Menu DestinationScreen => MenuStack.Instance?.TargetMenu;

        public bool IsRetailVersion2 { get; set; }
    }
}
