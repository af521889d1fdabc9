namespace UserInterface.Components
{
    /// <summary>
    /// What a screen reaches through its Ctx: the strings of the language shown, the screen it
    /// is laid out on and the interstitial ads.
    /// </summary>
    public class MenuContext
    {
        public readonly MenuLocalization localization;
        public readonly UIContext uiContext;
        public readonly Game.Components.Interstitial.InterstitialService interstitialService = new Game.Components.Interstitial.InterstitialService();

        public MenuContext(UIMenu menu)
        {
            this.localization = new MenuLocalization();
            this.uiContext = new UIContext(menu);
        }
    }
}
