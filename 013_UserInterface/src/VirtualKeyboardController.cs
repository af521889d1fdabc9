namespace UserInterface
{
    /// <summary>
    /// Whether the on-screen keyboard is open; the screens leave the back key to it while it is.
    /// </summary>
    public class VirtualKeyboardController
    {
        public static VirtualKeyboardController Instance { get; } = new VirtualKeyboardController();

        public bool VirtualKeyboardIsActive { get; set; }
    }
}
