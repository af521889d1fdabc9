/*
 * UITextField subclass with no members of its own, so it behaves exactly like its base.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class IngameHUDTextMovesTitle : UITextField
  {
  }
}
