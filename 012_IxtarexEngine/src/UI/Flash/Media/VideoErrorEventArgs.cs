/*
 * Event data for a failed video, carrying a code that tells a general failure apart from a stream
 * that was not found.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Media
{
    public class VideoErrorEventArgs : EventArgs
    {
        public readonly VideoErrorEventArgs.ErrorCode Code;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoErrorEventArgs(VideoErrorEventArgs.ErrorCode code)
        {
            this.Code = code;
        }

        public enum ErrorCode
        {
            FAILED,
            STREAM_NOT_FOUND
        }
    }
}
