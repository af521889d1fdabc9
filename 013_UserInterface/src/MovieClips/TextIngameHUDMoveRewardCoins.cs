/*
 * Text field whose EnterFrame handler mirrors the first text of its parent text field with exactly
 * one leading plus sign, and moves itself right when that text is one character long. On removal
 * from stage it detaches both handlers.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class TextIngameHUDMoveRewardCoins : UITextField
  {
    private void TextIngameHUDMoveRewardCoins_RemovedFromStage(object sender, System.EventArgs e)
    {
      // Unsubscribing both handlers stops per-frame updates once the field is off stage.
      this.RemovedFromStage -= new System.EventHandler(this.TextIngameHUDMoveRewardCoins_RemovedFromStage);
      this.EnterFrame -= new System.EventHandler(this.TextIngameHUDMoveRewardCoins_EnterFrame);
    }

    private void TextIngameHUDMoveRewardCoins_EnterFrame(object sender, System.EventArgs e)
    {
      // Removes every plus sign before adding one, so a parent text of "5" or "+5" both become
      // "+5".
      this.TxtFields[0].text = "+" + this.ParentTextfield.TxtFields[0].text.Replace("+", "");
      // The length check is done on the parent text: "5" gives length minus one "0", so x becomes
      // 24, while "12" gives x 0.
      this.x = (this.ParentTextfield.TxtFields[0].text.Length - 1).ToString(CultureInfo.InvariantCulture) == "0" ? 24f : 0.0f;
    }
  }
}
