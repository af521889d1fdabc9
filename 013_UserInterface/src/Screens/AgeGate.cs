/*
 * Runs an age, gender and consent sequence on one screen, or only the consent step when
 * constructed with showOnlyCMP. Accepting on the age panel parses the typed number into age and
 * shows the gender panel. Accepting gender raises OnAccepted with the age and the checked gender,
 * then shows the consent panel. Consent and google panel buttons forward to CaptainPlanet consent
 * calls and raise OnCMPAccepted on acceptance, while link buttons open pages in the in-game
 * browser. All button handlers come from one table in PanelButtons, attached while the screen has
 * focus and detached through the same table. Child objects are filled in by token through
 * IFastAccess.SetFastValue.
 */
using System;
using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class AgeGate :  UIMenu, IFastAccess
    {
        public UITextField header;
        public TemplateBg bg;
        public MovieClip panel;
        public MovieClip textBox;
        public MovieClip render;
        public MovieClip renderLeft, renderRight;
        public AgeGateNumbersPanel numbersPanel;
        public AgeGateGenderPanel genderPanel;
        public AgeGateConsentPanel consentPanel;
        public AgeGateGooglePanel googlePanel;
        public AgeGateSilverGrub ageGateSilverGrub;
        /// <summary>
        /// Set by ShowPanel to the single panel it leaves visible; null until ShowPanel first runs.
        /// </summary>
        private AgeGatePanel currentPanel;

        /// <summary>
        /// Raised after gender is confirmed, carrying the parsed age and the gender read from the
        /// two buttons.
        /// </summary>
        public event Action<int, CaptainPlanet.Gender> OnAccepted;
        /// <summary>
        /// Raised after agreement to all consents, both from the consent panel and from the google
        /// panel's accept-and-play button.
        /// </summary>
        public event Action OnCMPAccepted;

        /// <summary>
        /// Written by int.TryParse in BtnAcceptAge_TouchTap. A failed parse leaves 0 here, but the
        /// gate then stays on the age panel.
        /// </summary>
        private int age = 0;
        private string countryCode = "";

        /// <summary>
        /// Chosen at construction; it decides only which panel opens first in OnAddedToStage.
        /// </summary>
        private bool showOnlyCMP = false;

        private readonly InfoAudio audio;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Both google values show the same googlePanel; they differ only in whether its close
        /// button is visible.
        /// </summary>
        public enum AgeGatePanels
        {
            numbers = 0,
            gender = 1,
            consent = 2,
            googleWithoutClose = 3,
            googleWithClose = 4
        }

        //--------------------------------------------------------------------------------
        public AgeGate(bool showOnlyCMP)
        {
            this.showOnlyCMP = showOnlyCMP;
        }

        //--------------------------------------------------------------------------------
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            // The gate opens on the age entry, or straight on the consent when only that is asked.
            ShowPanel(showOnlyCMP ? AgeGatePanels.consent : AgeGatePanels.numbers, true);
        }

        //--------------------------------------------------------------------------------
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        //--------------------------------------------------------------------------------
        protected override void AddFocusedListeners()
        {
            base.AddFocusedListeners();
            // Handlers are attached only while the screen has focus, after the base listeners.
            foreach (var (button, handler) in PanelButtons())
            {
                button.TouchTap += handler;
            }
        }

        //--------------------------------------------------------------------------------
        protected override void RemoveFocusedListeners()
        {
            // Detaching walks the same table, so every handler added in AddFocusedListeners is
            // removed; the base call comes last, the reverse of the order used there.
            foreach (var (button, handler) in PanelButtons())
            {
                button.TouchTap -= handler;
            }
            base.RemoveFocusedListeners();
        }

        /// <summary>
        /// Each panel's buttons and links with the handler their tap goes to.
        /// </summary>
        private (InteractiveObject, TouchEventHandler)[] PanelButtons()
        {
            // Each call builds a fresh array and fresh delegates; -= still removes the earlier
            // handler because delegates compare equal by target and method. The privacy policy
            // handler appears twice, once for the gender panel and once for the google panel.
            return new (InteractiveObject, TouchEventHandler)[]
            {
                (numbersPanel.btnAccept, BtnAcceptAge_TouchTap),
                (genderPanel.btnAccept, BtnAcceptGender_TouchTap),
                (genderPanel.cookiesPolicy, CookiesPolicy_TouchTap),
                (genderPanel.EULA, TextEndUser_TouchTap),
                (genderPanel.termsOfUse, TextTermsOfUse_TouchTap),
                (genderPanel.privacyPolicy, TextPrivacyPolicy_TouchTap),
                (consentPanel.btnLearnMore, ConsentLearnMore_TouchTap),
                (consentPanel.btnAccept, ConsentAccept_TouchTap),
                (consentPanel.btnDecline, ConsentDecline_TouchTap),
                (googlePanel.btnClose, GoogleClose_TouchTap),
                (googlePanel.btnPrivacyPolicy, TextPrivacyPolicy_TouchTap),
                (googlePanel.btnAcceptAndPlay, GoogleAcceptAndPlay_TouchTap),
            };
        }

        //--------------------------------------------------------------------------------
        private void BtnAcceptAge_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The typed age is kept and the gate moves on to the gender; without a number it stays.
            if (int.TryParse(numbersPanel.textAge.Text, out age))
            {
                ShowPanel(AgeGatePanels.gender);
            }
        }

        //--------------------------------------------------------------------------------
        private void BtnAcceptGender_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Male wins if both buttons are checked; with neither checked the gender is Unknown.
            var gender = genderPanel.maleButton.Checked ? CaptainPlanet.Gender.Male
                : genderPanel.femaleButton.Checked ? CaptainPlanet.Gender.Female
                : CaptainPlanet.Gender.Unknown;
            // Subscribers run before the consent panel is shown; with no subscribers the call is
            // skipped.
            OnAccepted?.Invoke(age, gender);
            ShowPanel(AgeGatePanels.consent);
        }

        private void CookiesPolicy_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Each link handler opens a fixed page in the CaptainPlanet singleton's in-game
            // browser; this code does not close the gate.
            CaptainPlanet.Instance.InGameBrowser_OpenPage(CaptainPlanet.IGB_Page.CookiesPolicy);
        }

        private void TextEndUser_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            CaptainPlanet.Instance.InGameBrowser_OpenPage(CaptainPlanet.IGB_Page.EULA);
        }

        private void TextTermsOfUse_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            CaptainPlanet.Instance.InGameBrowser_OpenPage(CaptainPlanet.IGB_Page.TermsOfUse);
        }

        private void TextPrivacyPolicy_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            CaptainPlanet.Instance.InGameBrowser_OpenPage(CaptainPlanet.IGB_Page.PrivacyPolicy);
        }

        private void ConsentLearnMore_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Opens the consent preferences without recording a choice here.
            CaptainPlanet.Instance.CMP_ShowPreferences();
        }

        private void ConsentAccept_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Agreement is recorded before OnCMPAccepted fires, so handlers already see it set.
            CaptainPlanet.Instance.CMP_SetUserAgreeToAll();
            OnCMPAccepted?.Invoke();
        }

        private void ConsentDecline_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Declining only records disagreement: no event is raised and the panel stays as it
            // is.
            CaptainPlanet.Instance.CMP_SetUserDisagreeToAll();
        }

        /// <summary>
        /// The google panel offered with a close button is left without accepting: the gate closes.
        /// </summary>
        private void GoogleClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            KillMySelf();
        }

        /// <summary>
        /// Accepting on the google panel is the consent's accept; then the gate closes and the game
        /// goes on.
        /// </summary>
        private void GoogleAcceptAndPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Reusing the consent handler records agreement and raises OnCMPAccepted before the
            // screen removes itself.
            ConsentAccept_TouchTap(sender, touchEvent);
            KillMySelf();
        }

        //--------------------------------------------------------------------------------
        protected override void OnResize(object sender, EventArgs e)
        {
        }

        //--------------------------------------------------------------------------------
        public async void ShowPanel(AgeGatePanels panel, bool instant = false)
        {
            // Maps the enum value to a panel; any value other than the first three, meaning both
            // google variants, lands on googlePanel. The cast to AgeGatePanel gives the nested
            // conditionals a common type.
            currentPanel = panel == AgeGatePanels.numbers ? numbersPanel
                : panel == AgeGatePanels.gender ? genderPanel
                : panel == AgeGatePanels.consent ? (AgeGatePanel)consentPanel
                : googlePanel;
            // Every panel except the chosen one is hidden, so exactly one panel is visible after
            // the call.
            foreach (var other in new AgeGatePanel[] { numbersPanel, genderPanel, consentPanel, googlePanel })
            {
                other.Visible = other == currentPanel;
            }
            if (currentPanel == googlePanel)
            {
                // Only the google panel offered with a close button can be left without accepting.
                googlePanel.btnClose.Visible = panel == AgeGatePanels.googleWithClose;
            }
            // Show runs on the chosen panel even if it was already the current one.
            currentPanel.Show();
        }

        //Auto generated code
        /// <summary>
        ///	Sets the value of a fast access field.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each token casts the value into one field, so a value of the wrong type throws
            // InvalidCastException; unknown tokens fall to default and are ignored.
            switch (token)
            {
                case 18234:
                    this.panel = ((MovieClip)value);
                    return;
                case 18245:
                    this.textBox = ((MovieClip)value);
                    return;
                case 18283:
                    this.header = ((UITextField)value);
                    return;
                case 18288:
                    this.render = ((MovieClip)value);
                    return;
                case 18298:
                    this.bg = ((TemplateBg)value);
                    return;
                case 18305:
                    this.genderPanel = ((AgeGateGenderPanel)value);
                    return;
                case 18307:
                    this.consentPanel = ((AgeGateConsentPanel)value);
                    return;
                case 18308:
                    this.renderRight = ((MovieClip)value);
                    return;
                case 18309:
                    this.googlePanel = ((AgeGateGooglePanel)value);
                    return;
                case 18310:
                    this.numbersPanel = ((AgeGateNumbersPanel)value);
                    return;
                case 18311:
                    this.renderLeft = ((MovieClip)value);
                    return;
                case 18312:
                    this.ageGateSilverGrub = ((AgeGateSilverGrub)value);
                    return;
                default:
                    return;
            }
        }
    }
}
