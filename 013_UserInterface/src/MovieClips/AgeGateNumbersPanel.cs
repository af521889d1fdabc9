/*
 * An AgeGatePanel step for entering an age. It has a text field and background for the entered
 * value, a delete button and an accept button. Separate tap handlers exist for delete and for the
 * number buttons.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Screens;
using Ixtarex.Logs;

namespace UserInterface.MovieClips
{
    public class AgeGateNumbersPanel : AgeGatePanel, IFastAccess
    {
        public Textfield textAge;
        public MovieClip bgAge;
        public UIButton btnDelete;
        public UIButton btnAccept;

        /// <summary>
        /// Handlers take TouchEventArgs from the imported Flash display namespace.
        /// </summary>
        private void BtnDelete_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void NumberButton_TouchTap(object sender, TouchEventArgs touchEvent)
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
