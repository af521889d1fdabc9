/*
 * Declares a UITextField subclass with no members of its own, so all of its behavior comes from
 * the base text field.
 */
using Game;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Collections;
using Ixtarex.Engine.Input;
using Game.Utils;

namespace UserInterface.MovieClips
{
    public class ButtonTextGreen558 : Components.UITextField
    {

    }
}
