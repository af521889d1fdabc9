using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Core;
using Ixtarex.Engine.UI.Flash.Geom;

using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The Stage class represents the main drawing area.
	/// </summary>
	public class Stage : DisplayObjectContainer, IFastAccess
	{
		public delegate void StageResizedDelegate(object sender, EventArgs e);
		private StageResizedDelegate StageResizedHandler;
		public event StageResizedDelegate StageResized
		{
			add
			{
				StageResizedHandler += value;
			}
			remove
			{
				StageResizedHandler -= value;
			}
		}

		public delegate void HierarchyChangedDelegate(object sender, HierarchyChangedEventArgs e);
		private HierarchyChangedDelegate HierarchyChangedHandler;
		public event HierarchyChangedDelegate HierarchyChanged
		{
			add
			{
				HierarchyChangedHandler += value;
			}
			remove
			{
				HierarchyChangedHandler -= value;
			}
		}

		/// <summary>
		/// Gets the rectangle that defines the boundaries of the Stage.
		/// </summary>
		[Obsolete("Should use LocalViewport or GlobalViewport")]
		public Rectangle StageRect => GlobalViewport;
#pragma warning disable CS0618
		/// <summary>
		/// Gets the current width, in pixels, of the Stage.
		/// </summary>
		[Obsolete("Should use LocalViewport.Width or GlobalViewport.Width")]
		public int StageWidth => (int)StageRect.width;

		/// <summary>
		/// Gets the current height, in pixels, of the Stage.
		/// </summary>
		[Obsolete("Should use LocalViewport.Height or GlobalViewport.Height")]
		public int StageHeight => (int)StageRect.height;
#pragma warning restore CS0618

		public Rectangle GlobalViewport { get; private set; }

		public World World { get; }

		public SWFComponent Component { get; private set; }

		internal Stage(SWFComponent component)
		{
			Component = component;
			World = new World();
			// The stage is the stage of everything placed on it, itself included.
			SetStage(this);
		}

		private readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

		/// <summary>
		/// Milliseconds since the stage was made, as the time of its input events.
		/// </summary>
		public long getTimer()
		{
			return clock.ElapsedMilliseconds;
		}

		/// <summary>
		/// The viewport keeps its origin. StageResized fires only when the whole-pixel width or
		/// height differs, so repeating the same size is silent. A width of 800.5 compares as 800.
		/// </summary>
		public void Resize(int width, int height)
		{
			int oldWidth = (int)GlobalViewport.width;
			int oldHeight = (int)GlobalViewport.height;

			if (oldWidth != width || oldHeight != height)
			{
				GlobalViewport = new Rectangle(GlobalViewport.x, GlobalViewport.y, width, height);

				if (StageResizedHandler != null)
				{
					StageResizedHandler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The event arguments are allocated only when a handler is subscribed.
		/// </summary>
		internal void OnHierarchyChanged(DisplayObject displayObject, bool added)
		{
			if (HierarchyChangedHandler != null)
			{
				HierarchyChangedHandler(this, new HierarchyChangedEventArgs(displayObject, added));
			}
		}

		/// <summary>
		/// Holds the objects DoAdvance steps on every call, and is maintained by
		/// OnDisplayObjectAdvancingStatusChanged.
		/// </summary>
		private ConcurrentHashSet<DisplayObject> advanceList = new ConcurrentHashSet<DisplayObject>();

		internal void OnDisplayObjectAdvancingStatusChanged(DisplayObject displayObject, bool added)
		{			
			if(added)
				advanceList.Add(displayObject);
			else
				advanceList.Remove(displayObject);
		}

		/// <summary>
		/// The resync flag is read once per call and applied to every object. dt is passed by
		/// reference, so any change an object makes is seen by the later objects and by World.Update.
		/// Animations run before the world's update, which takes seconds: 16 ms becomes 0.016.
		/// </summary>
		public void DoAdvance(ref TimeSpan dt)
		{
			bool resync = (DisplayObject.Global.gameFlags & GameEnums.GameFlags.ForceResyncInNextAdvance) != 0;

			foreach(var obj in advanceList)
			{
				obj.ExecuteAnimations(ref dt, resync);
			}

			World.Update(dt.TotalMilliseconds / 1000);
		}

		/// <summary>
		/// The stage draws what is placed on it, in order, the game's root first.
		/// </summary>
		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			base.DoDisplay(renderHandler, displayParams);
			foreach (var child in displayList.ToArray())
				child.DisplayWithFilters(renderHandler, displayParams);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetFastValue<Stage>(null, this, token, level, value);
		}

		/// <summary>
		/// The element that the last touch went down on; a pressed button that the pointer comes
		/// back over is told again.
		/// </summary>
		public DisplayObject LastElementTouchDown { get; set; }

		/// <summary>
		/// Meant for a touch taken over (captured) by the stage, so that those tracking it let it go;
		/// nothing raises it: the stage takes no touch over.
		/// </summary>
		public event TouchEventHandler CapturedTouch = delegate { };
	}
}
