/*
 * A UIButton subtype whose only change is to shrink its hit area when it is constructed.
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
    public class ButtonAdd : UIButton
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ButtonAdd()
        {
            // Halves whatever HitRect value the base constructor left, so 80 becomes 40.
            HitRect = HitRect / 2;
        }
    }
}
