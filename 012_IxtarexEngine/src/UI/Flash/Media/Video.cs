using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using static Ixtarex.Engine.Native;
using Ixtarex.Aspects;
using Ixtarex.Media;
using Ixtarex.Util;
using SubtitlesParser.Classes;
using SubtitlesParser.Classes.Parsers;

namespace Ixtarex.Engine.UI.Flash.Media
{
	/// <summary>
	/// Handles playback of video files (OGG or WebM).
	/// </summary>
	[Obsolete("Use Video2 instead.")]
	public unsafe class Video : DisplayObjectContainer, IFastAccess
	{
		/// <summary>
		/// A zero width or height here means "not chosen yet". Load and UpdateDisplaySize fill it
		/// in from the video or from its aspect ratio.
		/// </summary>
		private int displayWidth = 0;
		private int displayHeight = 0;

        private string file =  string.Empty;
        private VideoSubtitles subtitles;

        private VideoPlaybackEventHandler playbackChanged;
		/// <summary>
		/// Occurs when the playback status changes.
		/// </summary>
		public event VideoPlaybackEventHandler PlaybackChanged { add { playbackChanged = playbackChanged + value; } remove { playbackChanged = playbackChanged - value; } }

        private VideoErrorEventHandler initializationError;
		/// <summary>
		/// Occurs when the initialization of this object failed.
		/// </summary>
		public event VideoErrorEventHandler InitializationError { add { initializationError = initializationError + value; } remove { initializationError = initializationError - value; } }

		private NativeVideo nativeVideo;

		/// <summary>
		/// Gets or sets the width of the displayed video (and thus the width of the video object).
		/// </summary>
		public override float Width { set { displayWidth = (int)value; } }
		/// <summary>
		/// Gets or sets the height of the displayed video (and thus the height of the video object).
		/// </summary>
		public override float Height { set { displayHeight = (int)value; } }

		/// <summary>
		/// Gets the rectangle in which the video is displayed.
		/// </summary>
		public Rectangle Bounds { get { VideoRect r = nativeVideo.GetRectMatrix(); return new Rectangle(r.center[0] - r.size[0] / 2, r.center[1] - r.size[1] / 2, r.size[0], r.size[1]); } }

		/// <summary>
		/// Load runs before the subtitle handler is registered. Each assignment opens a new native
		/// video and adds one more handler.
		/// </summary>
		[Browsable(false)]
		/// <summary>
		/// Gets or sets the file containing video data.
		/// </summary>
		public string File { set { file = value; Load(); RegisterSubtitleHandler(new VideoHandlerExt(this)); } }

		private bool isPaused;

		private TimeSpan? playTime;

		private long pendingTicks;

		[FileName("FilePath", "*.ogg, *.webm")]
		/// <summary>
		/// Gets or sets the path to the file containing video data.
		/// </summary>
		public string Path
		{
			set
			{
				this.file = value;

				this.Load();
                RegisterSubtitleHandler(new VideoHandlerExt(this));
			}
		}

		/// <summary>
		/// Appends without checking for duplicates, so the same handler can end up in the list more
		/// than once.
		/// </summary>
		public void RegisterSubtitleHandler(SubtitleHandler handler)
		{
			subtitles.Handlers.Add(handler);
		}

        /// <summary>
        /// Creates a new instance of the Video class.
        /// </summary>
        public Video()
		{
			displayWidth = 0;
			displayHeight = 0;

            subtitles = new VideoSubtitles();
		}

		/// <summary>
		/// Creates a new instance of the Video class with the specified width and height.
		/// </summary>
		/// <param name="width">The width of the displayed video.</param>
		/// <param name="height">The height of the displayed video.</param>
		public Video(int width, int height)
		{
			displayWidth = width;
			displayHeight = height;

            subtitles = new VideoSubtitles();
		}

		/// <summary>
		/// Sets the playback timestamp to the specified time.
		/// </summary>
		/// <param name="time">Time in milliseconds.</param>
		public void Seek(float time)
		{
			// This does nothing while nativeVideo holds no native object, that is before a file is
			// loaded or after Dispose resets it. The time is truncated to whole milliseconds.
			if (nativeVideo.GetObject() != IntPtr.Zero)
			{
				nativeVideo.Seek((int)time);
			}
		}

        /// <summary>
        /// Pauses the playback.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The object has been disposed.</exception>
        public void Pause()
        {
            if (nativeVideo.GetObject() != IntPtr.Zero)
            {
                nativeVideo.Pause();

                isPaused = true;
            }
        }

        /// <summary>
        /// Resumes the playback after pausing.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The object has been disposed.</exception>
        public void Resume()
        {
            if (nativeVideo.GetObject() != IntPtr.Zero)
            {
                nativeVideo.Resume();

                isPaused = false;
            }
        }

        /// <summary>
        /// Initializes the object and starts the playback of the video.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">The video has been disposed.</exception>
        /// <exception cref="System.NullReferenceException">File name is null.</exception>
        private void Load()
        {
            // The file name is resolved against the persistent game directory, so it is expected
            // to be relative to that directory.
            if (this.nativeVideo.GetObject() != IntPtr.Zero)
                this.nativeVideo.Dispose();
            this.nativeVideo = new NativeVideo(new GameDirectory().GetPath(GameDirectoryType.ePersistent, this.file));
            this.nativeVideo.Open();

            // The native size is taken only when neither dimension was set. If just one is zero,
            // UpdateDisplaySize derives it from the aspect ratio.
            if (displayWidth == 0 && displayHeight == 0)
            {
                displayWidth = (int)this.nativeVideo.GetWidth();
                displayHeight = (int)this.nativeVideo.GetHeight();
            }
        }

        /// <summary>
        /// Advances the timeline of the video.
        /// </summary>
        /// <param name="dt">The time to advance in ticks (One tick is 100 nanoseconds).</param>
        /// <exception cref="System.ObjectDisposedException">The video has already been disposed.</exception>
        /// <exception cref="System.NullReferenceException">File name is null.</exception>
        public override void Advance(ref TimeSpan dt)
        {
            if (nativeVideo.GetObject() != IntPtr.Zero)
            {
                UpdateDisplaySize();

                // Subtitle sources are fed before the handlers run, and both run before Update
                // moves the playhead, so handlers see the current frame.
                subtitles.DBs.ForEach(x => x.OnBucket(nativeVideo));
                foreach (var handler in subtitles.Handlers)
                    handler.HandleSubtitle(ref dt, this);

                // The delta is converted to whole milliseconds and the fraction is carried over to
                // the next frame. For example, 166,667 ticks / 10,000 gives 16 ms, keeping 6,667 ticks.
                long totalTicks = dt.Ticks + pendingTicks;
                pendingTicks = totalTicks % TimeSpan.TicksPerMillisecond;
                int status = nativeVideo.Update((int)(totalTicks / TimeSpan.TicksPerMillisecond));
                // Any state other than PLAYING disposes the object, which raises PlaybackChanged
                // with Stopped.
                if (status != (int)NativeVideo.PlaybackState.PLAYING)
                    Dispose();
            }
        }

        internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
            // The size is refreshed before the object is appended, so it is drawn at its current
            // dimensions.
            UpdateDisplaySize();
            displayParams.AppendChildAsVirtual(this);

			base.DoDisplay(renderHandler, displayParams);
		}

		internal void UpdateDisplaySize()
		{
			if (nativeVideo.GetObject() != IntPtr.Zero)
			{
				if (displayWidth == 0 && displayHeight == 0)
				{
					displayWidth = (int)nativeVideo.GetWidth();
					displayHeight = (int)nativeVideo.GetHeight();
				}
				// The missing side keeps the video's aspect ratio. For example, a width of 640 on
				// a 1920x1080 video gives 640 * 1080 / 1920 = 360.
				if (displayHeight == 0)
					displayHeight = (Int32)(displayWidth * nativeVideo.GetHeight() / nativeVideo.GetWidth());
				else if (displayWidth == 0)
					displayWidth = (Int32)(displayHeight * nativeVideo.GetWidth() / nativeVideo.GetHeight());

                // While paused, only the frame buffer is refreshed and playback does not move.
                if (isPaused)
                    nativeVideo.UpdateFramebufferOnly();

                if (nativeVideo.HasVideoAspectChanged(out VideoRect videoRect))
                {
                    // The height follows the new aspect so that the size matrix is computed with
                    // matching dimensions.
                    Height = (int)(Width * videoRect.size[1] / videoRect.size[0]);

                    Video2.ComputeSizeMatrix(displayWidth, displayHeight, videoRect, sizeMatrix);
                }
			}
		}

        /// <summary>
        /// Releases the unmanaged resources used by the object, and optionally releases the managed resources.
        /// Overrides <see cref="Ixtarex.Engine.UI.Flash.Display.DisplayObject.Dispose"/>.
        /// </summary>
        public override void Dispose()
        {
            // The alive check means a second Dispose does nothing. Stopped is raised before any
            // teardown.
            if (alive)
            {
                playbackChanged?.Invoke(this, VideoPlaybackEventArgs.Stopped);

                base.Dispose();

                subtitles.DBs.ForEach(x => x.Dispose());

                // Reset to the default value so that later GetObject checks find no native object.
                nativeVideo.Dispose();
                nativeVideo = default(NativeVideo);
            }
        }

        private void ApplyDisplaySize(DisplayObject x)
        {
            x.SetDisplaySize(sizeMatrix);
        }

        void IFastAccess.SetFastValue(int token, int level, object value) { }

        /// <summary>
        /// DBs holds the subtitle sources fed each frame. Handlers holds the consumers that act on
        /// them.
        /// </summary>
        private class VideoSubtitles
        {
            private readonly List<SubtitleSource> sources = new List<SubtitleSource>();
            public List<SubtitleSource> DBs => sources;

            private readonly List<SubtitleHandler> handlers = new List<SubtitleHandler>();
            public List<SubtitleHandler> Handlers => handlers;
        }
    }
}
