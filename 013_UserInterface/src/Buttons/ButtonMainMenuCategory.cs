/*
 * Declares a Control rather than a UIButton, holding an icon clip and a TextBottomBar field, with
 * Init taking a label string plus Select and Deselect.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;
using UserInterface.MovieClips;

namespace UserInterface.Buttons
{
    public class ButtonMainMenuCategory : Control, IFastAccess
    {
        public MovieClip icon;
        public TextBottomBar textfield;

        public void Init(string label)
        {
        }

        public void Select()
        {
        }

        public void Deselect()
        {
        }
    }
}
