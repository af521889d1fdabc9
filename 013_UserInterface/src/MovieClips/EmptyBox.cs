/*
 * Empty control type with no members, relying entirely on the Control base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class EmptyBox : Control
  {
  }
}
