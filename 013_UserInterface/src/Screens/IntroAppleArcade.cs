/*
 * Defines a second intro screen as a UIMenu subclass that holds one private video. It has handlers
 * for playback changes, initialization errors and the app losing and gaining focus, plus a private
 * IntroEnd step. Compared with Intro, it has no text clips, no touch handlers and none of the
 * hold-and-circle fields.
 */
#pragma warning disable 109

namespace UserInterface.Screens
{
#line 2658 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using Game.Online;

#line 2659 "..\..\..\stage_base\screens\IntroAppleArcade.fla"

#line 2660 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using System;

#line 2661 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using System.Collections.Generic;

#line 2662 "..\..\..\stage_base\screens\IntroAppleArcade.fla"

#line 2663 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using UserInterface.Components;

#line 2664 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using UserInterface.MovieClips;

#line 2665 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using Screens;

#line 2666 "..\..\..\stage_base\screens\IntroAppleArcade.fla"
    using Ixtarex.Engine.UI.Flash.Media;

#line 2447 "UI Code/IntroAppleArcade.as"
    using Ixtarex.Aspects;

#line 2448 "UI Code/IntroAppleArcade.as"
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Implements IFastAccess explicitly, like the other screens in this namespace.
    /// </summary>
    public class IntroAppleArcade : UIMenu, IFastAccess
    {
        /// <summary>
        /// Private, so the video is reached only through this class, for example through the public
        /// PlayVideo.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Media.Video video;
        /// <summary>
        /// Static, so every instance shares one fast-access map.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Overrides UIMenu's stage-added hook.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The only public method apart from the constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayVideo()
#line 2681 "UI Code/IntroAppleArcade.as"
        {
        }

        /// <summary>
        /// Uses the short VideoPlaybackEventArgs name, which resolves through the
        /// Ixtarex.Engine.UI.Flash.Media using directive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Video_PlaybackChanged(object sender, VideoPlaybackEventArgs videoEvent)
#line 2692 "UI Code/IntroAppleArcade.as"
        {
        }

#line 2704 "UI Code/IntroAppleArcade.as"
        /// <summary>
        /// Its VideoErrorEventArgs type resolves through the same Media namespace import.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Video_InitializationError(object sender, VideoErrorEventArgs videoEvent)
        {
        }

        /// <summary>
        /// Private, so only this class can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IntroEnd()
        {
        }

#line 2749 "UI Code/IntroAppleArcade.as"
        /// <summary>
        /// Parameterless, matching a delegate that passes no event data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppFocusLost()
        {
        }

#line 2770 "UI Code/IntroAppleArcade.as"
        /// <summary>
        /// Has the same parameterless signature as Instance_AppFocusLost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppFocusGained()
        {
        }

        /// <summary>
        /// Public, so the screen can be created directly with new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntroAppleArcade()
        {
        }

        /// <summary>
        /// An explicit interface implementation that can be called only through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
