/*
 * Text field that also exposes a background clip and a currency icon clip.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class LevelEndBonusGold : UITextField
  {
    public MovieClip bg;
    public MovieClip iconSC;
  }
}
