using UserInterface.Components;

namespace UserInterface.Buttons
{
    /// <summary>
    /// The brown square button of the options' connect row; the tooltip takes its "bg" clip.
    /// </summary>
    public class SquareButtonBrown : UIButton
    {
    }
}
