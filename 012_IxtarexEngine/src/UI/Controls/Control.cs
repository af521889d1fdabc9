/*
 * Control is the base for anchored UI controls. It places itself inside a reference rectangle
 * chosen by AnchorReference, using HAnchor, VAnchor and Padding, and it reports value changes to
 * ValueChange listeners. Each anchor setter stores its value and then calls UpdateLayout, so a
 * batch of changes lays the control out once per setter; wrap such a batch in SuspendLayout and
 * ResumeLayout, then call UpdateLayout once. While on stage, the control also lays itself out
 * again whenever LayoutManager raises OnNeedUpdateLayout. A SpritesManager, built in the
 * constructor from GetManagedSpritesNames, tracks named child sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
    public abstract class Control : MovieClip, IValueProvider,ILayoutable, IFastAccess
    {
        private string valueId;
        private ValueChangeDelegate valueChange;
        private object controlValue;

        /// <summary>
        /// TriggerChange uses this id in every ValueChangeEventArgs it raises, so listeners can
        /// tell which control changed.
        /// </summary>
        public string ValueID { set { valueId = value; } }
        public event ValueChangeDelegate ValueChange
        {
            add { valueChange += value; }
            remove { valueChange -= value; }
        }
        /// <summary>
        /// The value goes through the virtual ControlValue, so a subclass can react to values
        /// pushed in through IValueProvider.
        /// </summary>
        object IValueProvider.Value { set { ControlValue = value; } }

        protected virtual object ControlValue { set { controlValue = value; } }

        private SpritesManager spritesManager;
        
        private string[] managedSpritesNames;

        /// <summary>
        /// These nested obsolete structs only forward constants to the enums in
        /// Ixtarex.Engine.UI.Layout, so older code that names them still compiles.
        /// </summary>
        [System.Obsolete("Ixtarex.Engine.UI.Controls.Control.AnchorReferenceType was moved to Ixtarex.Engine.UI.Layout.AnchorReference")]
        public struct AnchorReferenceType
        {
            public const AnchorReference Parent = AnchorReference.Parent;
            public const AnchorReference Viewport = AnchorReference.Viewport;
            public const AnchorReference ReferenceResolution = AnchorReference.ReferenceResolution;

            private AnchorReference value;
        }

        [System.Obsolete("Ixtarex.Engine.UI.Controls.Control.HAnchorType was moved to Ixtarex.Engine.UI.Layout.HorizontalAnchor")]
        public struct HAnchorType
        {
            public const HorizontalAnchor None = HorizontalAnchor.None;
            public const HorizontalAnchor Left = HorizontalAnchor.Left;
            public const HorizontalAnchor Center = HorizontalAnchor.Center;
            public const HorizontalAnchor Right = HorizontalAnchor.Right;
            public const HorizontalAnchor Stretch = HorizontalAnchor.Stretch;

            private HorizontalAnchor value;
        }

        [System.Obsolete("Ixtarex.Engine.UI.Controls.Control.VAnchorType was moved to Ixtarex.Engine.UI.Layout.VerticalAnchor")]
        public struct VAnchorType
        {
            public const VerticalAnchor None = VerticalAnchor.None;
            public const VerticalAnchor Top = VerticalAnchor.Top;
            public const VerticalAnchor Center = VerticalAnchor.Center;
            public const VerticalAnchor Bottom = VerticalAnchor.Bottom;
            public const VerticalAnchor Stretch = VerticalAnchor.Stretch;

            private VerticalAnchor value;
        }

        /// <summary>
        /// Picks the rectangle that UpdateLayout aligns the control to. Set it to Custom before
        /// setting AnchorBounds, which is refused under any other reference.
        /// </summary>
        [System.ComponentModel.Category("Anchor")]
        [ForceEnumList(ForceEnumListAttribute.ViewTypes.ListView)]
        public AnchorReference AnchorReference
        {
            set
            {
                anchorReference = value;
                this.UpdateLayout();
            }
        }

        [System.ComponentModel.Category("Anchor")]
        public HorizontalAnchor HAnchor
        {
            set
            {
                hAnchor = value;
                this.UpdateLayout();
            }
        }

        [System.ComponentModel.Category("Anchor")]
        public VerticalAnchor VAnchor
        {
            set
            {
                vAnchor = value;
                this.UpdateLayout();
            }
        }        

        /// <summary>
        /// Writes one value to both the left and the right padding, and VPadding does the same for
        /// top and bottom. Either setter overwrites any different values set earlier through
        /// Padding.
        /// </summary>
        [System.Obsolete("Use Padding")]
        [System.ComponentModel.Category("Anchor")]
        [System.ComponentModel.Browsable(false)]
        public float HPadding
        {
            set
            {
                this.padding.Left = value;
                this.padding.Right = value;
                this.UpdateLayout();
            }
        }

        [System.ComponentModel.Category("Anchor")]
        [System.ComponentModel.Browsable(false)]
        [System.Obsolete("Use Padding")]
        public float VPadding
        {
            set
            {
                this.padding.Top = value;
                this.padding.Bottom = value;
                this.UpdateLayout();
            }
        }

        [System.ComponentModel.Category("Anchor")]
        public Borders Padding {
            set
            {
                padding = value;
                this.UpdateLayout();
            }
        }

        [System.ComponentModel.Category("Anchor")]
        public Rectangle AnchorBounds
        {
            set
            {
                // The value is only accepted under AnchorReference.Custom. Otherwise the error is
                // logged and the value is dropped, so AnchorReference must be set first.
                if (this.anchorReference != AnchorReference.Custom)
                {
                    Ixtarex.Logs.Log.Error("[CONTROL_ANCHORING] Cannot set AnchorBounds if AnchorReference is not Custom");
                    return;
                }

                this.anchorBounds = value;
                this.UpdateLayout();
            }
        }

        private AnchorReference anchorReference;
        private HorizontalAnchor hAnchor;
        private VerticalAnchor vAnchor;

        private float hPadding;
        private float vPadding;

        private Borders padding;

        private Rectangle anchorBounds;

        public event LayoutBeginDelegate LayoutBegin;
        public event LayoutEndDelegate LayoutEnd;

        /// <summary>
        /// newCanDispatch turns on both the LayoutBegin and LayoutEnd events and the suspension
        /// around positioning in UpdateLayout. suspendLayout makes UpdateLayout return at once.
        /// </summary>
        private bool newCanDispatch;
        private bool suspendLayout;

        protected bool CanDispatchLayoutEvents { set { newCanDispatch = value; } }

        protected bool IsLayoutSuspended
        {
            get { return suspendLayout; }
            private set { suspendLayout = value; }
        }

        public Control() : base()
        {
            // The display name starts as whatever this object's ToString returns.
            name = ToString();

            Visible = true;
            
            // GetManagedSpritesNames is virtual and runs here, before any derived constructor. The
            // base version returns managedSpritesNames, which has not been set at this point, so
            // only an override that needs no derived state can supply names.
            spritesManager = new SpritesManager(this, GetManagedSpritesNames());
            spritesManager.SpriteAdded += OnManagedSpriteAdded;
            spritesManager.SpriteRemoved += OnManagedSpriteRemoved;

            hPadding = 0f;
            vPadding = 0f;

            padding = new Borders();

            anchorBounds = new Rectangle();
            anchorReference = AnchorReference.Parent;

            hAnchor = HorizontalAnchor.None;
            vAnchor = VerticalAnchor.None;

            // Subscription to LayoutManager is tied to stage membership, so a control off the
            // stage is not laid out by the global request.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        protected void SetSprite(DisplayObject sprite, string spriteName)
        {
            spritesManager.SetSprite(sprite, spriteName);
        }

        protected virtual void OnManagedSpriteAdded(DisplayObject sprite, string spriteName)
        {
        }

        protected virtual void OnManagedSpriteRemoved(DisplayObject sprite, string spriteName)
        {
        }

        /// <summary>
        /// Registers for global layout requests and lays out at once, since parent and stage are
        /// known from now on.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            LayoutManager.OnNeedUpdateLayout += OnNeedUpdateLayout;
            this.UpdateLayout();
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            LayoutManager.OnNeedUpdateLayout -= OnNeedUpdateLayout;
        }

        private void OnNeedUpdateLayout(object sender, EventArgs e)
        {
            this.UpdateLayout();
        }

        /// <summary>
        /// Raises ValueChange only for a control that is on stage and has listeners. It fires when
        /// forced, when either value is null, or when Equals reports a difference. For example, 3
        /// to 3 raises nothing, 3 to 4 raises, and null to null raises because of the null test.
        /// </summary>
        protected void TriggerChange<T>(T previousValue, T newValue, bool force = false)
        {
            if (Stage == null)
                return;

            if (valueChange == null)
                return;

            if (force || previousValue == null || newValue == null || !newValue.Equals(previousValue))
                valueChange(this, new ValueChangeEventArgs<T>(valueId, previousValue, newValue));
        }

        /// <summary>
        /// Sets left and right padding to one value, replacing any asymmetric values. The vertical
        /// overload does the same for top and bottom.
        /// </summary>
        public void Anchor(HorizontalAnchor anchor, float padding = 0)
        {
            this.hAnchor = anchor;
            this.padding.Left = padding;
            this.padding.Right = padding;
            
            this.UpdateLayout();
        }

        public void Anchor(VerticalAnchor anchor, float padding = 0)
        {
            this.vAnchor = anchor;
            this.padding.Top = padding;
            this.padding.Bottom = padding;

            this.UpdateLayout();
        }

        public void SetAnchors(VerticalAnchor vAnchor = VerticalAnchor.None, float vPadding = 0, HorizontalAnchor hAnchor = HorizontalAnchor.None, float hPadding = 0)
        {
            this.vAnchor = vAnchor;
            this.hAnchor = hAnchor;
            // Replaces the whole padding, so any top/bottom or left/right difference set before is
            // lost.
            this.padding = new Borders(vPadding, hPadding, vPadding, hPadding);

            this.UpdateLayout();
        }
        /// <param name="vAnchor">if != null, sets the control's vertical anchor</param>
        /// <param name="hAnchor">if != null, sets the control's horizontal anchor</param>
        public void SetAnchorHelper(VerticalAnchor? vAnchor = null, HorizontalAnchor? hAnchor = null, float? topPadding = null,
            float? bottomPadding = null, float? leftPadding = null, float? rightPadding = null)
        {
            // Only the non-null arguments change anything. Unlike Anchor and SetAnchors, this
            // helper does not call UpdateLayout, so the values show only on the next layout pass.
            if (vAnchor != null)
                this.vAnchor = vAnchor.GetValueOrDefault(VerticalAnchor.None);
            if (hAnchor != null)
                this.hAnchor = hAnchor.GetValueOrDefault(HorizontalAnchor.None);
            if (topPadding != null)
                this.padding.Top = topPadding.GetValueOrDefault(0f);
            if (bottomPadding != null)
                this.padding.Bottom = bottomPadding.GetValueOrDefault(0f);
            if (leftPadding != null)
                this.padding.Left = leftPadding.GetValueOrDefault(0f);
            if (rightPadding != null)
                this.padding.Right = rightPadding.GetValueOrDefault(0f);
        }

        /// <summary>
        /// This is a plain flag, not a counter: one ResumeLayout undoes any number of SuspendLayout
        /// calls. ResumeLayout does not lay the control out again by itself.
        /// </summary>
        public void SuspendLayout()
        {
            suspendLayout = true;
        }

        public void ResumeLayout()
        {
            suspendLayout = false;
        }

        /// <summary>
        /// An axis anchored None keeps its current position and size. Only Stretch changes height
        /// or width, and y is set before x.
        /// </summary>
        public virtual void UpdateLayout()
        {
            if (suspendLayout)
                return;

            if (newCanDispatch)
            {
                LayoutBeginEventArgs layoutBeginEvent = new LayoutBeginEventArgs();
                // Every handler receives the same args object. A handler that sets Cancel does not
                // stop the later handlers, but once they have all run the layout is skipped and
                // LayoutEnd is not raised.
                if (this.LayoutBegin != null)
                    foreach (LayoutBeginDelegate layoutBeginDelegate in this.LayoutBegin.GetInvocationList())
                        layoutBeginDelegate.Invoke(this, layoutBeginEvent);

                if (layoutBeginEvent.Cancel)
                    return;
            }

            // Without a parent, the reference stays this freshly constructed Rectangle whatever
            // AnchorReference says.
            Rectangle reference = new Rectangle();

            if (this.Parent != null)
            {
                switch (anchorReference)
                {
                    case AnchorReference.Parent:
                        // The parent's bounds are taken in the parent's own coordinate space.
                        reference.Copy(Parent.GetBounds(Parent));
                        break;
                    case AnchorReference.Viewport:
                        reference.Copy(this.Stage.GlobalViewport);
                        break;
                    case AnchorReference.ReferenceResolution:
                        // ReferenceResolution uses a rectangle at the origin, sized to the layout
                        // strategy's ReferenceSize.
                        reference.SetTo(0f, 0f, LayoutManager.Strategy.ReferenceSize.x, LayoutManager.Strategy.ReferenceSize.y);
                        break;
                    case AnchorReference.Custom:
                        reference.Copy(anchorBounds);
                        break;
                    default:
                        // An AnchorReference outside the four handled cases throws, but only for a
                        // control that has a parent.
                        throw new System.Exception("[CONTROL_ANCHORING] AnchorReference type is invalid.");
                }
            }

            // While suspended, any UpdateLayout call reached as x, y, width or height are set
            // returns at once instead of nesting a second pass.
            if (newCanDispatch)
                IsLayoutSuspended = true;

            switch (vAnchor)
            {
                case VerticalAnchor.Top:
                    // Positions come from the negated reference edges. For example, take Top 10,
                    // Height 100, Bottom 110 and top and bottom padding 5. Top gives y = -10 + 5 =
                    // -5, Center gives -10 + 50 + 5 = 45, Bottom gives -110 - 5 = -115, and
                    // Stretch gives y = -5 with height 100 - 5 - 5 = 90.
                    this.y = -reference.Top + padding.Top;
                    break;
                case VerticalAnchor.Center:
                    this.y = -reference.Top + reference.Height / 2 + padding.Top;
                    break;
                case VerticalAnchor.Bottom:
                    this.y = -reference.Bottom - padding.Bottom;
                    break;
                case VerticalAnchor.Stretch:
                    this.y = -reference.Top + padding.Top;
                    this.height = reference.Height - padding.Top - padding.Bottom;
                    break;
            }

            switch (hAnchor)
            {
                case HorizontalAnchor.Left:
                    // Horizontal placement mirrors the vertical. With Left 0, Width 200, Right 200
                    // and left and right padding 10: Left gives x = 10, Center gives 0 + 100 + 10
                    // = 110, Right gives -210, and Stretch gives x = 10 with width 180.
                    this.x = -reference.Left + padding.Left;

                    break;
                case HorizontalAnchor.Center:
                    this.x = -reference.Left + reference.Width / 2 + padding.Left;
                    break;
                case HorizontalAnchor.Right:
                    this.x = -reference.Right - padding.Right;
                    break;
                case HorizontalAnchor.Stretch:
                    this.x = -reference.Left + padding.Left;
                    this.width = reference.Width - padding.Left - padding.Right;
                    break;
            }

            if (newCanDispatch)
            {
                // Suspension is lifted before the LayoutEnd handlers run, so they can lay the
                // control out again.
                IsLayoutSuspended = false;

                LayoutEndEventArgs layoutEndEvent = new LayoutEndEventArgs();

                if (this.LayoutEnd != null)
                    foreach (LayoutEndDelegate layoutEndDelegate in this.LayoutEnd.GetInvocationList())
                        layoutEndDelegate.Invoke(this, layoutEndEvent);
            }
        }

        /// <summary>
        /// Show and Hide only switch Visible; derived controls can override them to do more.
        /// </summary>
        public virtual void Show()
        {
            Visible = true;
        }

        public virtual void Hide()
        {
            Visible = false;
        }

        [System.Obsolete("Now accessed through the GetManagedSpritesNames method")]
        public virtual IEnumerable<string> DefaultSpritesNames
        {
            get { return null; }
        }
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Forwards to FastAccess together with this type's static token map.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<Control>(__FastAccessMap, this, token, level, value);
        }

        /// <summary>
        /// The names of the children this control follows as its sprites; none by default.
        /// </summary>
        protected virtual IEnumerable<string> GetManagedSpritesNames()
        {
            return managedSpritesNames;
        }

        /// <summary>
        /// Whether the control's touches are tested against its collider.
        /// </summary>
        public bool UseCollider { get; set; }

        /// <summary>
        /// The control that holds the UI focus, if any; while one does, a switch refuses touches.
        /// </summary>
        protected static Control uiFocus;
    }
}
