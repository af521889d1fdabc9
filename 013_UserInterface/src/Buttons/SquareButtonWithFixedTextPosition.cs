using UserInterface.Components;

namespace UserInterface.Buttons
{
    /// <summary>
    /// A square button whose label keeps a fixed offset (the options move it for languages whose
    /// labels sit otherwise).
    /// </summary>
    public class SquareButtonWithFixedTextPosition : UIButton
    {
        public float fixTextPosition;
    }
}
