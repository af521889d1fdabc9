/*
 * Empty control type with no members of its own; all of its behavior comes from the Control base
 * class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class BgMoves : Control
  {
  }
}
