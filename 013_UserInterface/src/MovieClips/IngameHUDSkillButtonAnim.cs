/*
 * Movie clip that only exposes a background clip and a skill icon clip.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class IngameHUDSkillButtonAnim : MovieClip
  {
    public MovieClip bg;
    public MovieClip iconSkill;
  }
}
