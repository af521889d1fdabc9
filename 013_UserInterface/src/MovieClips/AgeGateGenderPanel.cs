/*
 * An AgeGatePanel step for choosing a gender through two AgeGateCheckBox buttons. It offers
 * AgeGateLink entries for the privacy policy, terms of use, EULA and cookies policy, with an
 * accept button. Two static country-code lists are shared by the class.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Screens;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI;
using Ixtarex.Logs;

namespace UserInterface.MovieClips
{
    public class AgeGateGenderPanel : AgeGatePanel, IFastAccess
    {
        public AgeGateCheckBox maleButton;
        public AgeGateCheckBox femaleButton;
        public Textfield textGender;
        public Textfield textMale;
        public Textfield textFemale;
        public AgeGateLink privacyPolicy;
        public AgeGateLink termsOfUse;
        public AgeGateLink EULA;
        public AgeGateLink cookiesPolicy;
        public Textfield textDesc;
        public UIButton btnAccept;

        /// <summary>
        /// Public, static and mutable lists, so every instance and any other class read and can
        /// change the same contents; each starts with a single code.
        /// </summary>
        public static List<string> MixtPlus13yo = new List<string>() { "IN" };
        public static List<string> MixtPlus16yo = new List<string>() { "RU"};


        /// <summary>
        /// Takes one flag saying whether gender selection should be disabled.
        /// </summary>
        public void hideGenderPanel(bool disableGenderSelection)
        {
        }

        /// <summary>
        /// Takes one flag saying whether the gender controls are enabled.
        /// </summary>
        public void GenderControlsEnabling(bool enable)
        {
        }

        private void GenderButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs once before the type is first used; the static list initializers above run before
        /// its body.
        /// </summary>
        static AgeGateGenderPanel()
        {
        }

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
