/*
 * Declares a UIButton with icon and infinity clips, a textMinus text field, and an Init method
 * taking a CurrencyType.
 */
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonGiveUp : UIButton, IFastAccess
    {
        public MovieClip icon;
        public MovieClip infinity;
        public UITextField textMinus;

        public void Init(CurrencyType lifeType)
        {
        }
    }
}
