using System;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Utils;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace Ixtarex.Engine.UI.Sprites
{
	/// <summary>
	/// Represents a sprite that holds a single drawing and supports layout positioning.
	/// </summary>
	public class BaseSprite : Flash.Display.Sprite, ILayoutable
	{
		/// <summary>
		/// Layout runs once and then suspends itself. It runs again only after a changed anchor
		/// setting, ResumeLayout or a NeedUpdateLayout notification clears suspendLayout.
		/// </summary>
		private AnchorReference anchorReference;
		private HorizontalAnchor hAnchor;
		private VerticalAnchor vAnchor;
		private float hPadding;
		private float vPadding;
		private Borders padding;
		private Rectangle anchorBounds;

		private LayoutBeginDelegate layoutBegin;
		private LayoutEndDelegate layoutEnd;

		private bool canDispatchLayoutEvents;
		private bool suspendLayout;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseSprite"/> class.
		/// </summary>
		public BaseSprite()
		{
			// Only AddedToStage is hooked here; RemovedFromStage is hooked when the sprite enters
			// a stage that has a world.
			AddedToStage += AddedToStageHandler;
		}

		/// <summary>
		/// Gets or sets the anchor reference of this <see cref="BaseSprite"/>.
		/// </summary>
		[Category("Anchor")]
		public AnchorReference AnchorReference
		{
			set
			{
				// An unchanged value is ignored. A real change clears the suspension so the
				// UpdateLayout call below recomputes the position; every anchor setter follows
				// this pattern.
				if (anchorReference != value)
				{
					anchorReference = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal anchor of this <see cref="BaseSprite"/>.
		/// </summary>
		[Category("Anchor")]
		public HorizontalAnchor HAnchor
		{
			set
			{
				if (hAnchor != value)
				{
					hAnchor = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical anchor of this <see cref="BaseSprite"/>.
		/// </summary>
		[Category("Anchor")]
		public VerticalAnchor VAnchor
		{
			set
			{
				if (vAnchor != value)
				{
					vAnchor = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the horizontal padding of this <see cref="BaseSprite"/>.
		/// </summary>
        [Category("Anchor")]
        [Obsolete("Use Padding")]
        [Browsable(false)]
        public float HPadding
		{
			set
			{
				if (hPadding != value)
				{
					// The legacy value is still passed to ComputeAnchoredPosition alongside
					// Padding.
					hPadding = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical padding of this <see cref="BaseSprite"/>.
		/// </summary>
        [Obsolete("Use Padding")]
        [Category("Anchor")]
        [Browsable(false)]
        public float VPadding
		{
			set
			{
				if (vPadding != value)
				{
					vPadding = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets or sets the border of this <see cref="BaseSprite"/>.
		/// </summary>
		[Category("Anchor")]
		public Borders Padding
		{
			set
			{
				if ( !padding.Equals(value) )
				{
					padding = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}

        /// <summary>
        /// Gets or sets the anchor bounds.
        /// </summary>
        /// <value>The bounds.</value>
        [Category("Anchor")]
        public Rectangle AnchorBounds
		{
			set
			{
				if ( !anchorBounds.Equals(value) )
				{
					anchorBounds = value;
					suspendLayout = false;
					UpdateLayout();
				}
			}
		}
		
		/// <summary>
		/// An event of type @see Ixtarex.Engine.UI.Layout.LayoutBeginDelegate.
		/// Dispatched when the children layout begins.
		/// </summary>
		public event LayoutBeginDelegate LayoutBegin
		{
			add
			{
				// Explicit accessors keep the delegate in a field so UpdateLayout can invoke it.
				layoutBegin = (LayoutBeginDelegate)Delegate.Combine(layoutBegin, value);
			}

			remove
			{
				layoutBegin = (LayoutBeginDelegate)Delegate.Remove(layoutBegin, value);
			}
		}

		/// <summary>
		/// An event of type @see Ixtarex.Engine.UI.Layout.LayoutEndDelegate
		/// Dispatched when the layout ends.
		/// </summary>
		public event LayoutEndDelegate LayoutEnd
		{
			add
			{
				layoutEnd = (LayoutEndDelegate)Delegate.Combine(layoutEnd, value);
			}

			remove
			{
				layoutEnd = (LayoutEndDelegate)Delegate.Remove(layoutEnd, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance can dispatch layout events.
		/// </summary>
		/// <value><c>true</c> if this instance can dispatch layout events; otherwise, <c>false</c>.</value>
		protected bool CanDispatchLayoutEvents
		{
			// The field defaults to false, so LayoutBegin and LayoutEnd are not raised until a
			// subclass enables this.
			set
			{
				canDispatchLayoutEvents = value;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is layout suspended.
		/// </summary>
		/// <value><c>true</c> if this instance is layout suspended; otherwise, <c>false</c>.</value>
		protected bool IsLayoutSuspended
		{
			get
			{
				return suspendLayout;
			}

			private set
			{
				suspendLayout = value;
			}
		}

		/// <summary>
		/// Handles the <see cref="Ixtarex.Engine.UI.Flash.Events.Event.ADDED_TO_STAGE"/> event.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">Event information.</param>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			World world = Stage != null ? Stage.World : null;
			
			// Without a world, nothing is registered and no RemovedFromStage handler is attached.
			if ( world != null )
			{
				world.AddComponentVisitHandlers(this);
				RemovedFromStage += RemovedFromStageHandler;
				
				LayoutManager.OnNeedUpdateLayout += OnNeedUpdateLayout;
			}
		}

        /// <summary>
        /// The method that manages the @see RemovedFromStage event
        /// Handles the <see cref="Ixtarex.Engine.UI.Flash.Events.Event.REMOVED_FROM_STAGE"/> event.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">Event information.</param>
        private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			World world = Stage != null ? Stage.World : null;
			
			if ( world != null )
			{
				world.RemoveComponentVisitHandlers(this);
			}
			LayoutManager.OnNeedUpdateLayout -= OnNeedUpdateLayout;
		}

		private void OnNeedUpdateLayout(object sender, EventArgs e)
		{
			// Only clears the flag; the work happens on the next UpdateLayout call.
			suspendLayout = false;
		}

		/// <summary>
		/// Updates the layout.
		/// </summary>
		public virtual void UpdateLayout()
		{			
			if ( !suspendLayout )
			{
				if ( canDispatchLayoutEvents )
				{
					if ( layoutBegin != null )
						layoutBegin(this, new LayoutBeginEventArgs());
				}

				LayoutManager.ComputeAnchoredPosition( this, anchorReference, hAnchor, vAnchor, hPadding, vPadding, anchorBounds, padding );

				if ( canDispatchLayoutEvents )
				{
					if ( layoutEnd != null )
						layoutEnd(this, new LayoutEndEventArgs());
				}                

				// After one pass, further calls do nothing until something clears the flag again.
				suspendLayout = true;
			}
		}

		/// <summary>
		/// Suspends the updateLayout method.
		/// </summary>
		public void SuspendLayout()
		{
			// Later UpdateLayout calls are skipped until ResumeLayout, a changed anchor setting or
			// NeedUpdateLayout clears this.
			suspendLayout = true;
		}

		/// <summary>
		/// Resumes the UpdateLayout method.
		/// </summary>
		public void ResumeLayout()
		{
			suspendLayout = false;
		}
	}
}
