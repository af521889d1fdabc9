/*
 * A UI text field that also carries an iconInfinity child clip.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class BoosterSlotAmount : UITextField
    {
        public MovieClip iconInfinity;
    }
}
