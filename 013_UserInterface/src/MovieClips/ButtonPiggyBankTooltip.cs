/*
 * Two text-field types with no members beyond the base text field.
 */
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class TextBottomBar : UITextField
    {
    }

    public class ButtonPiggyBankTooltip : UITextField
    {
    }
}
