/*
 * A UIButton that executes its click event once, with a hit area of at least 100. It stays
 * disabled unless it is added to the stage under a ScreenRoot.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonCloseScreen : UIButton
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ButtonCloseScreen()
        {
            // Clamps small values up: 60 becomes 100, while 150 is kept.
            HitRect = HitRect < 100 ? 100 : HitRect;
            
            ExecuteClickCommandOnce = true;

            EventEmitter = new RelayCommand(() => this.Execute(new ButtonClickEvent()));

            Enabled = false;
            AddedToStage += ButtonCloseScreen_AddedToStage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonCloseScreen_AddedToStage(object sender, System.EventArgs e)
        {
            // Without a ScreenRoot ancestor, the button keeps the Enabled = false set in the
            // constructor.
            if(GetParent<ScreenRoot>() == null)
                return;

            Enabled = true;
        }
    }
}
