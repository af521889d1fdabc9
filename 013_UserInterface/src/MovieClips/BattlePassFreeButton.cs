/*
 * A button for the free battle-pass tier that holds a tier, a render clip and an amount label, and
 * sets no content of its own.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;

namespace UserInterface.MovieClips
{
    public class BattlePassFreeButton : UIButton
    {
        public IconEventTier tier = IconEventTier.Free;
        public MovieClip render;
        public Textfield textAmount;

        public BattlePassFreeButton()
        {
            base.AddedToStage += BattlePassFreeButton_AddedToStage;
        }

        private void BattlePassFreeButton_AddedToStage(object sender, EventArgs e)
        {
        }
    }
}
