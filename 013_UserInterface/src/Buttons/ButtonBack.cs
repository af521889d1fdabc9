/*
 * A UIButton subtype that switches off mouse input on itself as soon as it is constructed.
 */
using System.Runtime.CompilerServices;
using Game.DataTables;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{

    public class ButtonBack : UIButton
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ButtonBack()
        {
            MouseEnabled = false;
        }
    }
}
