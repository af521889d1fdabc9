using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;


namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The MovieClip class inherits from the Sprite class.
	/// Unlike a Sprite object, a MovieClip object has a timeline.<br/>
	/// In contrast to a display object instance on the Stage,
	/// a MovieClip instance contains frames,
	/// each of which can contain different display object instances
	/// positioned on the Stage at any time.
	/// When you play a MovieClip instance on the Stage, its
	/// playhead moves from one frame to the next
	/// according to the frame rate specified in the SWF file.
	/// The sequential images appearing in each frame
	/// of a MovieClip instance create the perception of movement and animation.
	/// </summary>
	public class MovieClip : Sprite, IFastAccess
	{
		/// <summary>
		/// The type of the event that tells a clip its showing is over (a cover or an indicator
		/// that is taken away).
		/// </summary>
		public const string FINISHED = "finished";

		[Category("MovieClip")]
		public int CurrentFrame { get { return currentFrameNumber; } internal set { currentFrameNumber = value; } }

		[Category("MovieClip")]
		public int TotalFrames { get { return Character != null ? Character.FrameCount : 0; } }

		[Category("MovieClip")]
		public string CurrentFrameLabel { get; }

		[Category("MovieClip")]
		public string CurrentLabel { get; }

		[Category("MovieClip")]
		public FrameLabel[] CurrentLabels { get; }

		[Category("MovieClip")]
		public bool IsPlaying { get { return isPlaying; } internal set { isPlaying = value; } }


		/// <summary>
		/// Whether the timeline goes on from the first frame after its last; when false, the clip
		/// stops on its last frame.
		/// </summary>
		[Category("MovieClip")]
		public bool Loop { get; set; } = true;

		private int currentFrameNumber;
		private bool isPlaying;

		// we keep a single frame script since for the movie clip, only these
		// should execute
		private Dictionary<int, FrameScript> frameScripts = new Dictionary<int, FrameScript>();

		private FrameScript gotoFrameScript = null;
		private FrameScript currentFrameScript = null;

		/// <summary>
		/// This holds the time left over that is shorter than one frame. It is carried between
		/// Advance calls so the frame rate holds when dt is uneven.
		/// </summary>
		private TimeSpan timeAccumulator;

		/// <summary>
		/// The folder of the movie file this clip comes from, ending with a separator, so that the
		/// files that go with the movie are named from it; empty for a clip made in code.
		/// </summary>
		public string LocalPath
		{
			get
			{
				string folder = System.IO.Path.GetDirectoryName(this.Character?.SwfFile?.filename ?? string.Empty);
				return string.IsNullOrEmpty(folder) ? string.Empty : folder + System.IO.Path.DirectorySeparatorChar;
			}
		}

		/** @internal */
		public MovieClip() : this(null) {}
		public MovieClip(MovieClipDefinition movieDef = null) : base(movieDef ?? MovieClipDefinition.EMPTY)
		{
            this.isPlaying = false;
			this.currentFrameNumber = 0;

			// advance the timeline for the first time
			NeedsAdvance = true;
			this.timeAccumulator = TimeSpan.Zero;

			gotoFrameScript = null;
			currentFrameScript = null;
		}

		/// <summary>
		/// Moves the playhead in the timeline of the movie clip.
		/// </summary>
		/// <param name="frame"></param>
		public void GotoAndPlay(int frame)
		{
			// Asking for the current frame does nothing. Otherwise this only queues that frame's
			// script for the next timeline step, and a frame without a script clears any queued
			// one.
			if (currentFrameNumber != frame)
			{
				gotoFrameScript = frameScripts.TryGetValue(frame - 1, out var script) ? script : null;
                // call FrameScript init of the next goto frame that exists 
				// if the user calls GotoAndPlay
			}
		}
		/// <summary>
		/// Moves the playhead in the timeline of the movie clip.
		/// </summary>
		/// <param name="label"></param>
		public void GotoAndPlay(string label)
		{
			if (LabelToFrame != null && LabelToFrame.TryGetValue(label, out var frame))
			{
				GotoAndPlay(frame);
			}
		}
		/// <summary>
		/// Brings the playhead to the specified frame of the movie clip and stops it there.
		/// </summary>
		/// <param name="frame"></param>
		public void GotoAndStop(int frame)
		{
			GotoAndPlay(frame);
			// The queued script stays pending, because AdvanceTimeline runs only while playing. It
			// takes effect after a later Play.
			Stop();
		}
		/// <summary>
		/// Brings the playhead to the specified frame of the movie clip and stops it there.
		/// </summary>
		/// <param name="label"></param>
		public void GotoAndStop(string label)
		{
			GotoAndPlay(label);
			Stop();
		}

		public void gotoAndStop(int frame)
		{
			GotoAndStop(frame);
		}

		public void gotoAndStop(string label)
		{
			GotoAndStop(label);
		}
		/// <summary>
		/// Sends the playhead to the next frame.
		/// </summary>
		public void NextFrame()
		{
			GotoAndPlay(currentFrameNumber + 1);
		}
		/// <summary>
		/// Sends the playhead to the previous frame.
		/// </summary>
		public void PrevFrame()
		{
			GotoAndPlay(currentFrameNumber - 1);
		}
		/// <summary>
		/// Moves the playhead in the timeline of the movie clip.
		/// </summary>
		public void Play()
		{
			isPlaying			= true;
			NeedsAdvance		= true;
			// Carried time is discarded, so the first frame after Play waits a full frame
			// interval.
			timeAccumulator		= TimeSpan.Zero;
		}
		/// <summary>
		/// Stops the playhead in the movie clip.
		/// </summary>
		public void Stop()
		{
			isPlaying	= false;
		}

		#region Frame Scripting
        // the frame number maps to a frame label
		private Dictionary<int, string> FrameToLabel
		{
			get
			{
				return Character?.FrameToLabel;
			}
		}
        // the label maps to the frame number
		private Dictionary<string, int> LabelToFrame
		{
			get
			{
				return Character?.LabelToFrame;
			}
		}
		/** @internal */
		public static void StopScript(MovieClip movie) { movie.Stop(); }
		/// <summary>
		/// Keys are the frame number minus one, so frame 1 is stored under key 0. RemoveFrameScript
		/// applies the same offset.
		/// </summary>
		public void AddFrameScript(int frame, FrameScript frameScript) { frameScripts[frame - 1] = frameScript; }

		public void AddFrameScript(int frame, Action script) { AddFrameScript(frame, new FrameScript(script)); }
        // decompiling swf files doesn't provide us with frame labels ... therefore this is most important to use
		public void AddFrameScript(string label, FrameScript frameScript)
		{
			if (LabelToFrame != null && LabelToFrame.TryGetValue(label, out var frame))
			{
				AddFrameScript(frame, frameScript);
			}
		}
		public void AddFrameScripts(Dictionary<string, FrameScript> scripts)
		{
			foreach (var script in scripts)
			{
				AddFrameScript(script.Key, script.Value);
			}
		}
		public void RemoveFrameScript(int frame) { frameScripts.Remove(frame - 1); }

		private Dictionary<int, FrameScript> FrameScripts { set { frameScripts = value; } }

		/// <summary>
		/// Raised with the clip each time one of its frame scripts is initialized (its frame entered).
		/// </summary>
		public event Action<MovieClip> _FrameScript;
        
        // called by the Frame Scripting if you explicitly navigate to a new frame using GotoAndPlay or GotoAndStop
        // decompiled swf files usually only provide scripts as functions, but this is how you would normally 
        // navigate to a certain frame in a MovieClip
		internal void SetFrameScript(int frame)
		{
			// When the frame has no script, TryGetValue sets currentFrameScript to null and
			// replaces any previous script.
			frameScripts.TryGetValue(frame, out currentFrameScript);

            // if we navigate to a new frame we need to initialize its script before we run it
			if (currentFrameScript != null)
			{
				currentFrameScript.Init();
				_FrameScript?.Invoke(this);
			}
		}
        #endregion

        /// <summary>
        /// Does not advance if not playing.
        /// Has it's own internal time accumulator so framerates are met.
        /// </summary>
        /// <param name="dt"></param>
        public override void Advance(ref TimeSpan dt)
		{
			if (IsPlaying)
			{
				// For example, at 24 fps a frame is about 41.67 ms, and a dt of 100 ms runs two
				// frames and carries about 16.7 ms. FrameRate must be positive: zero overflows
				// TimeSpan.FromSeconds, and a negative span would never end the loop.
				var frameTimeSpan = TimeSpan.FromSeconds(1.0 / Character.FrameRate);
				this.timeAccumulator = this.timeAccumulator.Add(dt);
				
				// while we have overtime we need catch up, until a frame stops the clip
				while(IsPlaying && this.timeAccumulator >= frameTimeSpan)
				{
					AdvanceTimeline();
					this.timeAccumulator = this.timeAccumulator.Subtract(frameTimeSpan);
				}
			}
		}

		/// <summary>
		/// Order matters. The frame number moves first, then the current script updates. After
		/// that, a queued goto script is initialized and becomes current, so its first Update
		/// happens on the following step.
		/// </summary>
		private void AdvanceTimeline()
		{
			var affectedDepths = new HashSet<int>();
            
            currentFrameNumber = this.CurrentFrame + 1;

            ClearUnaffected(affectedDepths);
			currentFrameScript?.Update();

			if (gotoFrameScript != null)
			{
				gotoFrameScript.Init();
				currentFrameScript = gotoFrameScript;
				gotoFrameScript = null;
				_FrameScript?.Invoke(this);
			}


			// On looping, the frame number goes back to the beginning and frame 1's script (stored
			// under key 0) is queued for the next step; a clip that does not loop stops on its last frame.
			if (currentFrameNumber >= TotalFrames)
			{
				// if we reach the last frame we loop and navigate back to the beginning
				if (Loop)
				{
					GotoAndPlay(1);
					currentFrameNumber = 0;
				}
				else
					Stop();
				DispatchEvent(new Event(Animation.AnimationEvent.END));
			}
		}

		private void ClearUnaffected(HashSet<int> affectedDepths)
		{
		}

		[Obsolete("Use EnterFrame event instead")]
		protected virtual void UpdateNeedsAdvance()
		{
		}

		private void UpdateNeedsAdvanceInternal()
		{
			// Keeps NeedsAdvance in step with IsPlaying.
			NeedsAdvance = IsPlaying;
		}
        
        #region IFastAccess Members
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Tokens come in pairs for the same member. Method tokens are accepted without effect.
            switch (token)
            {
                case 15648:
                case 6205:
                //  CurrentFrame
                    this.CurrentFrame = (Int32)(double)value;
                    break;
                case 10636:
                case 6000:
                //  TotalFrames
                    break;
                case 9272:
                case 4110:
                //  IsPlaying
					this.IsPlaying	= (bool)value;
                    break;
                case 16587:
                case 2488:
                //  CurrentFrameLabel
                    break;
                case 16160:
                case 7038:
                    //  CurrentLabel
                    break;
                case 17735:
                case 7387:
                //  CurrentLabels
                    break;
                case 96:
                //  SetFrameScript(Int32)
                    break;
                case 13966:
                case 7698:
                //  AddFrameScript(Int32, FrameScript)
                    break;
                case 13999:
                case 9317:
                //  AddFrameScript(String, FrameScript)
                    break;
                case 7854:
                case 9440:
                //  AddFrameScripts(FrameScript)
                    break;
                case 2085:
                case 10208:
                //  GotoAndPlay(String)
                    break;
                case 12022:
                case 4623:
                //  GotoAndPlay(Int32)
                    break;
                case 3491:
                case 11623:
                //  GotoAndStop(String)
                    break;
                case 5750:
                case 5425:
                //  GotoAndStop(Int32)
                    break;
                case 3211:
                case 11223:
                //  NextFrame()
                    break;
                case 14977:
                //  PrevFrame()
                    break;
                case 4787:
                case 11111:
                //  Play()
                    break;
                case 18577:
                case 2484:
                //  Stop()
                    break;
                case 220:
                //  StopScript(MovieClip)
                    break;
            }
        }
        #endregion

		/// <summary>
		/// The frame script the timeline runs now, or null before one has been reached.
		/// </summary>
		protected FrameScript script { get { return currentFrameScript; } }

		/// <summary>
		/// Shows the image file at the path in this clip.
		/// </summary>
		public void Load(string path)
		{
			AddChild(new Ixtarex.Engine.UI.Sprites.ImageSprite(path));
		}

		/// <summary>
		/// Reads the image file at the path into a bitmap for display; the result is null when the
		/// file can't be read.
		/// </summary>
		public System.Threading.Tasks.Task<BitmapData> LoadDisplayImage(string path)
		{
			return System.Threading.Tasks.Task.FromResult(BitmapData.FromFile(path));
		}
    }
}
