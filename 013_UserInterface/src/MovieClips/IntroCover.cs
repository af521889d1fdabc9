/*
 * Control subclass with no members of its own, relying entirely on the Control base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class IntroCover : Control
  {
  }
}
