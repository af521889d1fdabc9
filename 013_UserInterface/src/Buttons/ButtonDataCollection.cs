/*
 * Declares a UIButton subclass whose only addition is a public canVisible flag, which nothing in
 * this class reads or writes.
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

namespace UserInterface.Buttons
{
    public class ButtonDataCollection :  Components.UIButton
    {
		public bool canVisible;
    }
}
