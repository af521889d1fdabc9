using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.GoBackend721;
using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// Opens the options' pages on the menu stack, by the page's key; each page gets the screen
    /// that opened it and what to call once it closes (null: nothing).
    /// </summary>
    public class NavigatorController
    {
        public static NavigatorController Instance { get; } = new NavigatorController();

        private static Menu Open(string page, params object[] args)
        {
            return MenuStack.Instance.Push(page, args);
        }

        public void OpenCredits(UIMenu caller, Action<object> onClosed)
        {
            Open("Credits", caller, onClosed);
        }

        public void OpenFAQPage(UIMenu caller, Action<object> onClosed)
        {
            Open("FAQ", caller, onClosed);
        }

        public void OpenParentInfo(UIMenu caller, Action<object> onClosed)
        {
            Open("ParentInfo", caller, onClosed);
        }

        public void OpenManageMyChoicesSecondStep(UIMenu caller, Action<object> onClosed)
        {
            Open("ManageMyChoices", caller, onClosed);
        }

        public void OpenProfile(UIMenu caller, Action<object> onClosed)
        {
            Open("Profile", caller, onClosed);
        }

        public void OpenGobbleMoreInfo(UIMenu caller, Action<object> onClosed)
        {
            Open("MoreInfo", caller, onClosed);
        }

        public void OpenContactScreen(UIMenu caller, Action<object> onClosed)
        {
            Open("Contact", caller, onClosed);
        }

        public void OpenTermsOfUse(UIMenu caller, Action<object> onClosed)
        {
            Open("TermsOfUse", caller, onClosed);
        }

        public void OpenPrivacyPolicy(UIMenu caller, Action<object> onClosed)
        {
            Open("PrivacyPolicy", caller, onClosed);
        }

        public void OpenCustomerCare(UIMenu caller, Action<object> onClosed)
        {
            Open("CustomerCare", caller, onClosed);
        }

        public void OpenCookiesPolicyMainMenuScreen(UIMenu caller, Action<object> onClosed)
        {
            Open("CookiesPolicy", caller, onClosed);
        }

        public void OpenLanguages(UIMenu caller, Action<object> onClosed)
        {
            Open("LanguageSelector", caller, onClosed);
        }

        public void OpenDownloadContent(UIMenu caller, Action<object> onClosed)
        {
            Open("DownloadContent", caller, onClosed);
        }

        public void OpenNotificationOptions(UIMenu caller, Action<object> onClosed)
        {
            Open("NotificationOptions", caller, onClosed);
        }

        public void OpenInformationScreen(string titleId, UIMenu caller, Action<object> onClosed, bool showSoundButtons)
        {
            Open("InformationScreen", titleId, caller, onClosed, showSoundButtons);
        }

        /// <summary>
        /// Opens the account hub's login; answers the profile the account is linked to.
        /// </summary>
        public GobbleProfileData OpenFacebookHubLogin(UIMenu caller, Action<object> onClosed)
        {
            Open("FacebookHubLogin", caller, onClosed);
            return GobbleProfileDataCollection.Instance.GobbleProfileData;
        }

        /// <summary>
        /// Opens the consent page asked of young players before an account is linked; answers the
        /// profile the account is linked to.
        /// </summary>
        public GobbleProfileData OpenIosConsentPage(UIMenu caller, Action<object> onClosed)
        {
            Open("IosConsentPage", caller, onClosed);
            return GobbleProfileDataCollection.Instance.GobbleProfileData;
        }
    }
}
