/*
 * A UIButton subtype that adds no members, so it behaves exactly like UIButton under its own type.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game.DataTables;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonGetSmall : UIButton
    {
    }
}
