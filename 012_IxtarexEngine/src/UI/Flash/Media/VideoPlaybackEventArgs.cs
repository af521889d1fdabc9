/*
 * Event data for a change in video playback, carrying one code for start, stop, pause or resume;
 * the code is fixed once the object is made.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Media
{
    public class VideoPlaybackEventArgs : EventArgs
    {
        public readonly VideoPlaybackEventArgs.StatusCode Code;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode code)
        {
            this.Code = code;
        }

        public enum StatusCode
        {
            Start,
            Stop,
            Pause,
            Resume
        }
    }
}
