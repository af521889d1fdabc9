namespace UserInterface
{
    /// <summary>
    /// The keys under which the options' popups and pages are pushed on the menu stack.
    /// </summary>
    public static class UIProps
    {
        public const string GobbleTermsOfUsePopup = "GobbleTermsOfUsePopup";
        public const string GobbleDataCollectionView = "GobbleDataCollectionView";
        public const string MoreGamesScreenFake = "MoreGamesScreenFake";
        public const string NoInternetPopUpBox = "NoInternetPopUpBox";
        public const string WPProfileManage = "WPProfileManage";
    }
}
