using System;
using System.Collections.Generic;
using System.Drawing;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Native;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Util;
using SubtitlesParser.Classes;
using SubtitlesParser.Classes.Parsers;
using EventArgs = System.EventArgs;
using Matrix = Ixtarex.Engine.UI.Flash.Geom.Matrix;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace Ixtarex.Engine.UI.Flash.Media
{
	using Size = Ixtarex.Engine.UI.Flash.Geom.Size;

    /// <summary>
    /// Handles playback of video files (OGG or WebM).
    /// </summary>
    public unsafe partial class Video2 : DisplayObjectContainer, IFastAccess
    {
        public delegate void StatusEventHandler(object sender, StatusEventArgs ev);
        /// <summary>
        /// Carries one StatusCode per notification from the native session.
        /// </summary>
        public class StatusEventArgs : EventArgs
        {
            public enum StatusCode
            {
                // happens when a VideoSession is actually done with initialization
                // and the display starts requesting buffer frames, it should
                // mean that a video is playing
                Start,

                // happens when the video stops playing
                Stop,

                // happens when the video is paused
                Pause,

                // happens when the video is resumed
                Resume,

                // happens when loading a video file throws an exception
                ErrorLoad,

                // happens when a video frame is required, but there are no frames available
                // in the queue
                ErrorDecode,

                // happens when there are no free slots to play an audio track
                ErrorAudio,
            }

            public readonly StatusCode Code;

            public StatusEventArgs(StatusCode code)
            {
                Code = code;
            }
        }

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check. Removing every
        /// subscriber still leaves this entry.
        /// </summary>
        private StatusEventHandler statusChanged = delegate { };

        private NativeVideo2 nativeVideo;

        private string file = string.Empty;

        private Size displaySize = new Size(0, 0);
        /// <summary>
        /// Read only in SetFile, so SetBufferSize must be called before SetFile to have any effect.
        /// </summary>
        private int maxFramesToBuffer = 4;

        private const string logCategory = "video";

        private VideoSubtitles subtitles;

        private double? playTime;

        private long pendingTicks;

        public Video2()
        {
            subtitles = new VideoSubtitles();
        }

        public override void Dispose()
        {
            if (!alive)
                return;
            // alive is cleared first, so a Dispose reached again from a Stop handler returns
            // early.
            alive = false;

            // Stop is raised before the native video is released, so handlers still run against a
            // live object.
            statusChanged(this, new StatusEventArgs(StatusEventArgs.StatusCode.Stop));

            base.Dispose();
            nativeVideo.Dispose();
            nativeVideo = default(NativeVideo2);

            subtitles.DBs.ForEach(x => x.Dispose());
        }

        public void SetFile(string filePath)
        {
            file = filePath;

            // The file name is resolved against the persistent game directory. The buffer size is
            // fixed here for this native instance.
            if (nativeVideo.GetObject() != IntPtr.Zero)
                nativeVideo.Dispose();
            nativeVideo = new NativeVideo2(new GameDirectory().GetPath(GameDirectoryType.ePersistent, file), maxFramesToBuffer);
            AddSubtitleHandler(new VideoHandlerExt(this));

            // ErrorLoad and ErrorDecode log and then end the session like Stop. ErrorAudio only
            // logs a warning and playback continues.
            nativeVideo.SetStatusCallback(code =>
            {
                var status = (NativeVideo2.StatusCode) code;

                switch (status)
                {
                    case NativeVideo2.StatusCode.Start:
                        OnSessionStarted();
                        break;

                    case NativeVideo2.StatusCode.Stop:
                        OnSessionStopped();
                        break;

                    case NativeVideo2.StatusCode.ErrorLoad:
                        Log.LogError(logCategory, $"Video load failed `{file}`.");
                        OnSessionStopped();
                        break;

                    case NativeVideo2.StatusCode.ErrorDecode:
                        Log.LogError(logCategory, $"Video decode failed `{file}`.");
                        OnSessionStopped();
                        break;

                    case NativeVideo2.StatusCode.ErrorAudio:
                        Log.LogWarning(logCategory, $"No space available to play audio track.");
                        break;
                }
            });
        }

        public void SetDisplaySize(int w, int h)
        {
            displaySize = new Size(w, h);
        }

        public void SetBufferSize(int value)
        {
            maxFramesToBuffer = value;
        }

        /// <summary>
        /// SetFile must have been called first.
        /// </summary>
        public void Play()
        {
            Log.Assert(this.nativeVideo != null, "This video has no file associated to it.");

            nativeVideo.Play();
        }

        public void Stop()
        {
            Log.Assert(this.nativeVideo != null, "This video has no file associated to it.");

            nativeVideo.Stop();
        }

        public void Pause()
        {
            Log.Assert(this.nativeVideo != null, "This video has no file associated to it.");

            nativeVideo.Pause();
        }

        public event StatusEventHandler StatusChanged
        {
            add { statusChanged += value; }
            remove { statusChanged -= value; }
        }

        public void AddSubtitles(string filePath)
        {
            subtitles.DBs.Add(new SubtitleSource(filePath));
        }

        public void AddSubtitleHandler(SubtitleHandler handler)
        {
            // This skips a handler already present in the list.
            if (subtitles.Handlers.IndexOf(handler) == -1)
                subtitles.Handlers.Add(handler);
        }

        /// <summary>
        /// SetFile must have been called first, and audioTrack must not be null.
        /// </summary>
        public void SetAudioTrack(IAudioTrack audioTrack)
        {
            nativeVideo.SetAudioTrack(audioTrack.Object());
        }

        public override void Advance(ref TimeSpan dt)
        {
            // Nothing advances until SetFile has created a native object.
            if (nativeVideo.GetObject() == IntPtr.Zero)
                return;

            subtitles.DBs.ForEach(x => x.OnBucket(nativeVideo));
            foreach (var handler in subtitles.Handlers)
                handler.HandleSubtitle(ref dt, this);

            // The delta is converted to whole milliseconds and the fraction is carried over to
            // the next frame. For example, 166,667 ticks gives 16 ms, keeping 6,667 ticks.
            long totalTicks = dt.Ticks + pendingTicks;
            pendingTicks = totalTicks % TimeSpan.TicksPerMillisecond;
            nativeVideo.Update((int)(totalTicks / TimeSpan.TicksPerMillisecond));
        }

        internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
        {
            displayParams.AppendChildAsVirtual(this);

            // The final position of the picture is the display size matrix (scale * translate),
            // which places the top left corner of the video at the origin of its bounds.
            Matrix mtx = displaySizeMatrix;

            // If the video is clipped, offset it by the part of the bounds that is clipped away.
            Rectangle bounds = DisplayObject.BoundingBox.CalculateAbsoluteBoundingBox(
                displayParams.GetTransform(), OverallBounds, displayParams);

            // The translation shifts by the clipped amount. For example, overall bounds left at
            // 100 and clipped bounds left at 130 move the picture 30 units left.
            mtx.Translation = new Vector3(
                mtx.Translation.X - (bounds.Left - OverallBounds.Left),
                mtx.Translation.Y - (bounds.Top - OverallBounds.Top),
                0);

            nativeVideo.Draw(mtx.Object());

            // Pairs with AppendChildAsVirtual above. Both must run on every pass.
            displayParams.RemoveAppendedChild();
        }

        internal Rectangle Bounds
        {
            get
            {
                VideoRect r = nativeVideo.GetRectMatrix();
                return new Rectangle(r.center[0] - r.size[0] / 2, r.center[1] - r.size[1] / 2, r.size[0], r.size[1]);
            }
        }

        public override float Width
        {
            // Truncates to int and keeps the current height. Height below does the same for width.
            set { displaySize = new Size((int) value, displaySize.Height); }
        }

        public override float Height
        {
            set { displaySize = new Size(displaySize.Width, (int) value); }
        }

        private void ApplyDisplaySize(DisplayObject x)
        {
            x.SetDisplaySize(
                sizeMatrix.Scale.matrix[0],
                sizeMatrix.Scale.matrix[2],
                new Rectangle(sizeMatrix.Translation.X, sizeMatrix.Translation.Y, sizeMatrix.Scale.matrix[0], sizeMatrix.Scale.matrix[2]));
        }

        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }

    public unsafe partial class Video2
    {
        private class VideoSubtitles
        {
            private readonly List<SubtitleSource> sources = new List<SubtitleSource>();
            public List<SubtitleSource> DBs => sources;

            private readonly List<SubtitleHandler> handlers = new List<SubtitleHandler>();
            public List<SubtitleHandler> Handlers => handlers;
        }
    }
}
