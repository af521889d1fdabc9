/*
 * Defines an intro screen as a UIMenu subclass that holds a video, an intro text clip, a skip text
 * clip and an empty box. Per-instance fields hold a hold duration and its start instant, a
 * percentage, and a circle's radius and centre. Handlers cover touch tap, touch begin, hold end
 * and holding, video initialization errors, playback changes, and the app losing and gaining
 * focus. PlayVideo and the constructor are the only public methods.
 */
#pragma warning disable 109

namespace UserInterface.Screens
{
    using Game;

#line 2180 "..\..\..\stage_base\screens\Intro.fla"
    using Game.Components.CampaignMap;

#line 2181 "..\..\..\stage_base\screens\Intro.fla"

#line 2182 "..\..\..\stage_base\screens\Intro.fla"
    using Screens;

#line 2183 "..\..\..\stage_base\screens\Intro.fla"
    using System;

#line 2184 "..\..\..\stage_base\screens\Intro.fla"

#line 2185 "..\..\..\stage_base\screens\Intro.fla"
    using UserInterface;

#line 2186 "..\..\..\stage_base\screens\Intro.fla"
    using UserInterface.Components;

#line 2187 "..\..\..\stage_base\screens\Intro.fla"
    using UserInterface.MovieClips;

#line 1894 "UI Code/Intro.as"
    using Ixtarex.Aspects;

#line 1895 "UI Code/Intro.as"
    using System.Runtime.CompilerServices;

#line 1896 "UI Code/Intro.as"
    using System.Collections.Generic;

    public class Intro : UIMenu, IFastAccess
    {
        /// <summary>
        /// The public clip fields can be assigned from outside the class.
        /// </summary>
        public UserInterface.MovieClips.IntroText textIntro;
        public UserInterface.MovieClips.IntroTTS textSkip;
        public UserInterface.MovieClips.EmptyBox box;
        /// <summary>
        /// Stored as a double, so fractional durations keep their precision.
        /// </summary>
        private double holdTime;
        /// <summary>
        /// DateTimeOffset carries its UTC offset, so subtracting two of these values gives a
        /// TimeSpan that does not depend on the local time zone.
        /// </summary>
        private DateTimeOffset holdStartTime;
        /// <summary>
        /// Single-precision, like the circle geometry fields below.
        /// </summary>
        private float currentPercent;
        /// <summary>
        /// The circle is described by a radius and a centre given as one float per axis in the two
        /// fields that follow.
        /// </summary>
        private float radius;
        private float circleMidX;
        private float circleMidY;
        /// <summary>
        /// Private, so other code can reach the video only through this class's methods, such as
        /// PlayVideo.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Media.Video video;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Public, so code outside the screen can call it on an Intro instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayVideo()
#line 2197 "UI Code/Intro.as"
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

#line 1920 "UI Code/Intro.as"
        /// <summary>
        /// Takes a campaign Map, written with its fully qualified type name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTTSVisible(Game.Components.CampaignMap.Map map)
        {
        }

#line 1933 "UI Code/Intro.as"
        /// <summary>
        /// Has the standard sender-plus-args shape used by engine touch events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Intro_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

#line 1975 "UI Code/Intro.as"
        /// <summary>
        /// As an async void method it returns no Task, so its caller cannot await it or observe
        /// when it finishes. Any exception it throws is raised on the synchronization context
        /// instead of being stored in a task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartHideSkipText()
        {
        }

#line 1996 "UI Code/Intro.as"
        /// <summary>
        /// Receives TouchEventArgs, like the tap and hold-end handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Intro_TouchBegin(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

#line 2017 "UI Code/Intro.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UIButtonConfirm_HoldEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

#line 2034 "UI Code/Intro.as"
        /// <summary>
        /// Takes plain EventArgs rather than TouchEventArgs, unlike the other touch handlers, so
        /// the touch details do not reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UIButtonConfirm_Holding(object sender, EventArgs e)
        {
        }

#line 2063 "UI Code/Intro.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCircle()
        {
        }

#line 2103 "UI Code/Intro.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IntroEnd()
        {
        }

#line 2159 "UI Code/Intro.as"
        /// <summary>
        /// Receives VideoErrorEventArgs from the engine's media namespace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Video_InitializationError(object sender, Ixtarex.Engine.UI.Flash.Media.VideoErrorEventArgs videoEvent)
        {
        }

#line 2171 "UI Code/Intro.as"
        /// <summary>
        /// Receives VideoPlaybackEventArgs, the event data for playback changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Video_PlaybackChanged(object sender, Ixtarex.Engine.UI.Flash.Media.VideoPlaybackEventArgs videoEvent)
        {
        }

#line 2200 "UI Code/Intro.as"
        /// <summary>
        /// Parameterless, so it matches a delegate that passes no sender or arguments, unlike the
        /// video handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppFocusLost()
        {
        }

#line 2208 "UI Code/Intro.as"
        /// <summary>
        /// Has the same parameterless shape as Instance_AppFocusLost, the handler it pairs with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppFocusGained()
        {
        }

        /// <summary>
        /// Public, unlike the private constructor of IngameLoading, so other code can create this
        /// screen with new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Intro()
        {
        }

        /// <summary>
        /// Reachable only through an IFastAccess reference, because it is implemented explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
