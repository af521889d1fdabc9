/*
 * An AgeGatePanel step with a text box, description text, and close, privacy-policy and
 * accept-and-play buttons. Like the other steps, it inherits Show, which makes the panel visible.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

    public class AgeGateGooglePanel : AgeGatePanel, IFastAccess
    {
        public MovieClip textBox;
        public Textfield textDesc;
        public UIButton btnClose;
        public UIButton btnPrivacyPolicy;
        public UIButton btnAcceptAndPlay;

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
