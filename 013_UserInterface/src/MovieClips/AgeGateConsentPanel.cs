/*
 * An AgeGatePanel step that asks for consent. It shows a text box and description text, with
 * accept, learn-more and decline buttons.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

    public class AgeGateConsentPanel : AgeGatePanel, IFastAccess
    {
        public MovieClip textBox;
        public Textfield textDesc;
        public UIButton btnAccept;
        public UIButton btnLearnMore;
        public UIButton btnDecline;

        /// <summary>
        /// TouchEventArgs here is the Flash display alias declared above, so this handler matches
        /// that event signature.
        /// </summary>
        private void TextField_TouchTap(object sender, TouchEventArgs touchEvent)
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
