/*
 * Subclass of ButtonActivateBooster that adds no members, so it behaves exactly like its base.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class IngameHUDHammerButton : ButtonActivateBooster
  {
  }
}
