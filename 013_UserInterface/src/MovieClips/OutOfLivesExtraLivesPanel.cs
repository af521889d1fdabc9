/*
 * A plain control exposing two text fields and a battle-pass button, with no behaviour.
 */
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.MovieClips
{
    public class OutOfLivesExtraLivesPanel : Control
    {
        public Textfield textNewLifeAmount;
        public Textfield textTitle;
        public BattlePassButton btnBattlePass;
    }
}
