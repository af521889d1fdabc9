/*
 * Plays piano key animations: each verb takes the clip name at CurrentKeyPositionIndex from the
 * down or up list of PianoClipNames, assigns it to the animator and plays it.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/PianoController")]
    public class PianoController : Component
    {
        [Property]
        public EmbeddedAnimatorComponent Animator { private get; set; }

        [Property]
        public PianoClipNames ClipNames { private get; set; }

        [Property]
        public int CurrentKeyPositionIndex { private get; set; }




        [Verb]
        public void PressCurrentKey()
        {
            // The clip is assigned before Play so the animator runs this key's clip. The index
            // must lie inside both clip lists, or the list access throws.
            Animator.Clip = ClipNames.KeyDownClipNames[CurrentKeyPositionIndex];
            Animator.Play();
        }

        [Verb]
        public void ReleaseCurrentKey()
        {
            Animator.Clip = ClipNames.KeyUpClipNames[CurrentKeyPositionIndex];
            Animator.Play();
        }
    }
}
