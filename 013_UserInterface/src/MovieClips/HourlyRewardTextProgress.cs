/*
 * Movie clip that pairs a text field with a tick icon, exposing a write-only isChecked property
 * and an overridable StartTransition hook. Neither has a body in this class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Diagnostics.CodeAnalysis;

namespace UserInterface.MovieClips
{
  [FastAccessType(Size = 1)]
  public class HourlyRewardTextProgress : MovieClip
  {
    public Textfield tf;
    public MovieClip iconTick;
    private bool state;

    public bool isChecked
    {
      set
      {
      }
    }

    public HourlyRewardTextProgress()
    {
    }

    protected virtual void StartTransition()
    {
    }
  }
}
