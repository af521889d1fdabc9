/*
 * Declares a UIButton subclass that adds no members.
 */
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public class btnIAP : UIButton
    {
    }
}
