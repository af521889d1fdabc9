namespace UserInterface.Components
{
    /// <summary>
    /// What a screen reaches through its Ctx: the strings of the language shown and the screen it
    /// is laid out on.
    /// </summary>
    public class MenuContext
    {
        public readonly MenuLocalization localization;
        public readonly UIContext uiContext;

        public MenuContext(UIMenu menu)
        {
            this.localization = new MenuLocalization();
            this.uiContext = new UIContext(menu);
        }
    }
}
