/*
 * A tappable component with an embedded animator that holds a TapCount defaulting to one, a
 * Repeatable flag, a count of taps so far, whether a tap animation is playing, and a shared static
 * random.
 */
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System;

namespace Game.Components.Interactibles
{
    public class Interactible : Component, ITappable
    {
        public static System.Random random;
        public bool Repeatable { get; set; }

        public int TapCount { get; set; } = 1;

        string lastClipName;

        EmbeddedAnimatorComponent animator;

        int currentTapCount = 0;

        bool tapAnimationPlaying = false;

        public override void OnStart() {
        }

        public override void OnStop() {
        }

        public void Tap() {
        }

        void AnimatorComponent_EventHandlers(object sender, AnimatorEventArgs e) {
        }
    }
}
