/*
 * Single row of the hourly reward panel, with time, colon, gold, plus and booster-amount text
 * fields plus a currency icon and a booster clip. HourlyRewardInfoPanel toggles their visibility.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class HourlyRewardInfoText : Control
  {
    public Textfield textTime;
    public Textfield textColon;
    public Textfield textGold;
    public Textfield textPlus;
    public Textfield textBoosterAmount;
    public MovieClip iconSc;
    public MovieClip booster;

    public HourlyRewardInfoText()
    {
    }
  }
}
