/*
 * Declares five MovieClip subclasses with no members of their own, so each is only a distinct type
 * of clip.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.MovieClips
{
    public class TutorialHand : MovieClip
    {
    }

    public class AnimTutorialHand : MovieClip
    {
    }

    public class SwipeTutorialHand : MovieClip
    {
    }

    public class TapTutorialHand : MovieClip
    {
    }

    public class ClickTutorialArrow : MovieClip
    {
    }
}
