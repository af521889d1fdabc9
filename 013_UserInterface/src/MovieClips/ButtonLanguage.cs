/*
 * Button that carries two clips, one for the language icon and one for the DLC icon, on top of
 * UIButton's own behavior.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class ButtonLanguage : UIButton
  {
    public MovieClip iconLanguage;
    public MovieClip iconDLC;
  }
}
