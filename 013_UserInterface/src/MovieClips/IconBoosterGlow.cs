/*
 * Movie clip that groups a booster clip with an effect animation clip, and has no logic of its
 * own.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class IconBoosterGlow : MovieClip
  {
    public MovieClip booster;
    public MovieClip fxAnim;

    public IconBoosterGlow()
    {
    }
  }
}
