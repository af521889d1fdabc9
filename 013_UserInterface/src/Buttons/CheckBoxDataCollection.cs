/*
 * Declares a UIButton holding a Checkbox and a Textfield, with a setter-only isChecked property
 * and handlers whose signatures fit stage-added, stage-removed and tap events.
 */
using UserInterface.Utils;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Buttons
{
    public class CheckBoxDataCollection : UIButton, IFastAccess
    {
        public Checkbox checkBox;
        public Textfield tfSmall;

        public bool isChecked
        {
            set
            {
            }
        }

        /// <summary>
        /// With no arguments, isOn defaults to false and isAutoChecked to true.
        /// </summary>
        public CheckBoxDataCollection(bool isOn = false, bool isAutoChecked = true)
        {
        }

        public void RefreshSmallText()
        {
        }

        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
        }

        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
        }

        public void Hitzone_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
