/*
 * Shows a fraction from 0 to 1 by resizing a child bar clip kept under a fixed name. The Value
 * setter clamps and stores the fraction, then Update multiplies it by barFullSize and steps the
 * bar sprite toward that length along the fill axis, while steering the other axis to barFullSize.
 * Sprites reach the control through the managed-sprite hooks under three names. The first bar
 * sprite taken sets barFullSize to 100, and later ones are ignored until it is removed. Joining
 * the stage re-derives the orientation from the bar's shape and redraws.
 */
using System;
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Controls
{
    [UIControl("Controls/ProgressBar", false)]
    public class ProgressBar : Control, IValueProvider<float>, IValueProvider, IFastAccess
    {
        #region Enums

        /// <summary>Bar orientation.</summary>
        public enum Orientation
        {
            /// <summary>Horizontal.</summary>
            Horizontal,
            /// <summary>Vertical.</summary>
            Vertical
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Replaced by EvaluateOrientation whenever the control joins the stage with a bar sprite,
        /// so a FillOrientation set earlier may not survive.
        /// </summary>
        private Orientation orientation = Orientation.Horizontal;
        private DisplayObject barSprite = null;
        private DisplayObject barDeltaSprite = null;
        /// <summary>
        /// Bar length at progress 1 and the bar's cross size; set to 100 when a bar sprite is
        /// accepted, so progress 0.25 targets a length of 25.
        /// </summary>
        private float barFullSize = 0.0f;
        /// <summary>
        /// Fraction in [0, 1] when set through Value; SetInitValue stores it unclamped.
        /// </summary>
        private float progress = 0.0f;
        private float previousDisplayedProgress = 0.0f;
        /// <summary>
        /// Progress last handed to Update; UpdateDeltaOnTimeFunctionChange copies it into
        /// previousDisplayedProgress.
        /// </summary>
        private float displayedProgress = 0.0f;
        private float startFillTime = 0.0f;
        private float fillDuration = 1.0f;
        private EaseDelegate ease;
        /// <summary>True while the constructor places the sprites it was given.</summary>
        private bool isInitializing = false;

        /// <summary>
        /// Unboxing needs a boxed float, otherwise the cast throws InvalidCastException; OnValueSet
        /// redraws from the stored progress.
        /// </summary>
        protected override object ControlValue
        {
            set { this.OnValueSet((float)value); }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sets the orientation for filling.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public Orientation FillOrientation
        {
            set
            {
                orientation = value;

                // Redraws only once a bar sprite is held and the script is set; otherwise the new
                // orientation waits for the next Update.
                if ((barSprite != null) && (this.script != null))
                    this.Update();
            }
        }

        public float Value
        {
            // Out-of-range input is clamped before comparing, so 1.5 stores 1 and -0.2 stores 0;
            // an input whose clamped value equals the stored progress triggers no redraw.
            set
            {
                //  clamp the value to [0; 1]
                float valueClamped = (value > 1.0f) ? 1.0f : ((value < 0.0f) ? 0.0f : value);

                //  if the value has changed
                if (valueClamped != progress)
                {
                    progress = valueClamped;

                    this.Value = value;

                    Update();
                }
            }
            get { return progress; }
        }
        /// <summary> Gets or sets the duration to fill the bar to the current value.</summary>
        [System.ComponentModel.Category("Configuration")]
        public float FillDuration
        {
            // A negative duration is ignored, yet the fill state is still reset from the progress
            // shown now.
            set
            {
                if (value >= 0.0f)
                {
                    fillDuration = value;
                }

                UpdateDeltaOnTimeFunctionChange();
            }
        }

        /// <summary>
        /// Gets or sets the function used to transition the bar.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public EaseDelegate Ease
        {
            set
            {
                // A null ease keeps the current one, but the fill state is still reset below.
                if (value != null)
                {
                    ease = value;
                }

                UpdateDeltaOnTimeFunctionChange();
            }
        }

        /// <summary>
        /// Gets or sets a background sprite for the progress bar.
        /// </summary>
        [UISprite("EditorBackgroundSprite", typeof(ProgressBar))]
        [System.ComponentModel.Category("Sprites")]
        public DisplayObject BackgroundSprite
        {
            // Stored as the child named mcBackgroundSprite through the private indexer, so the
            // getter returns whatever clip currently has that name.
            set { if (this.Sprite != null) this.Sprite["mcBackgroundSprite"] = value; }
            get { return (this.Sprite != null) ? this.Sprite["mcBackgroundSprite"] : null; }
        }

        /// <summary>
        /// Gets or sets a sprite for the bar.
        /// </summary>
        [UISprite("EditorBarSprite", typeof(ProgressBar))]
        [System.ComponentModel.Category("Sprites")]
        public DisplayObject BarSprite
        {
            // Uses the mcBarSprite child slot; the bar Update resizes is the sprite
            // OnManagedSpriteAdded accepted under that name.
            set { if (this.Sprite != null) this.Sprite["mcBarSprite"] = value; }
            get { return (this.Sprite != null) ? this.Sprite["mcBarSprite"] : null; }
        }

        /// <summary>
        /// Gets or sets the optional delta bar sprite.
        /// </summary>
        [System.ComponentModel.Category("Sprites")]
        public DisplayObject BarDeltaSprite
        {
            set { if (this.Sprite != null) this.Sprite["mcBarDeltaSprite"] = value; }
            get { return (this.Sprite != null) ? this.Sprite["mcBarDeltaSprite"] : null; }
        }

        static public Func<DisplayObject> EditorBackgroundSprite { set; get; }
        static public Func<DisplayObject> EditorBarSprite { set; get; }

        /// <summary>
        /// The control's own clip, whose named children are the bar's sprites.
        /// </summary>
        private ProgressBar Sprite { get { return this; } }

        /// <summary>
        /// The child sprite of the given name; setting it puts the sprite in that child's place.
        /// </summary>
        private DisplayObject this[string spriteName]
        {
            get { return GetChildByName(spriteName); }
            set { SetSprite(value, spriteName); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Chains to the parameterless constructor first so the stage handlers are attached, then
        /// raises isInitializing around SetSprites so any OnManagedSpriteAdded reached from it
        /// skips Update.
        /// </summary>
        public ProgressBar(DisplayObject backgroundSprite = null, DisplayObject barSprite = null, DisplayObject barDeltaSprite = null)
            : this()
        {
            isInitializing = true;
            SetSprites(backgroundSprite, barSprite, barDeltaSprite);
            isInitializing = false;
        }

        public ProgressBar()
            : base()
        {
            AddedToStage += OnAddedToStage;
            RemovedFromStage += OnRemovedFromStage;
        }

        /// <summary>
        /// Evaluates the Orientation of the bar.
        /// </summary>
        public void EvaluateOrientation()
        {
            // Without a bar sprite the current orientation is kept.
            if (barSprite != null)
            {
                // A strictly wider bar is horizontal; a square or taller one is vertical, so 200
                // by 20 gives Horizontal and 20 by 20 gives Vertical.
                if (barSprite.Width > barSprite.Height)
                {
                    orientation = Orientation.Horizontal;
                }
                else
                {
                    orientation = Orientation.Vertical;
                }
            }
        }

        #endregion

        #region ProgressBar

        private void OnAddedToStage(object sender, EventArgs e)
        {
            {
                // Orientation is derived before the redraw so Update picks the right axis for the
                // progress length.
                EvaluateOrientation();
                this.Update();
            }
        }
        private void OnRemovedFromStage(object sender, EventArgs e)
        {
        }
        private void Update(bool endAnim = false)
        {
            {
                // This local shadows the field; only the last step copies it into
                // this.displayedProgress.
                float displayedProgress = progress;

                // Resizing runs only for a container bar or one whose local keyframe index is
                // above 1; any other bar keeps its size and only the shown progress is recorded.
                if (barSprite != null && ((barSprite as DisplayObjectContainer) != null || barSprite.LocalKeyframeIndex > 1))
                {
                    float barSize = displayedProgress * barFullSize;

                    float height = barSprite.Height;
                    float width = barSprite.Width;
                    int counter = 0;
                    // Horizontal bars take the length as width and barFullSize as height; vertical
                    // bars swap them. With progress 0.4 and barFullSize 100, a horizontal target
                    // is 40 wide by 100 high.
                    float targetHeight = (orientation == Orientation.Horizontal) ? barFullSize : barSize;
                    float targetWidth = (orientation == Orientation.Horizontal) ? barSize : barFullSize;

                    // Each pass nudges the sprite by at least one pixel. The loop ends once both
                    // sides reach their targets, or after 100 passes.
                    while ((height != targetHeight || width != targetWidth) && counter < 100)
                    {
                        switch (orientation)
                        {
                            case Orientation.Horizontal:

                                {
                                    if (height > barFullSize)
                                    {
                                        barSprite.Height = barSprite.Height - 1;
                                    }
                                    else if (height < barFullSize)
                                    {
                                        barSprite.Height = barSprite.Height + 1;
                                    }

                                    if (width > barSize)
                                    {
                                        // Because width is re-read from barSprite.Width after
                                        // every pass, this ratio is 1 and each step is one pixel:
                                        // a bar 60 wide aiming at 40 shrinks in 20 passes, while
                                        // one 250 wide stops at 150 after 100 passes.
                                        barSprite.Width = barSprite.Width - (int)Math.Floor(Math.Max(1.0f, barSprite.Width / width));
                                    }
                                    else if (width < barSize)
                                    {
                                        barSprite.Width = barSprite.Width + (int)Math.Floor(Math.Max(1.0f, barSprite.Width / width));
                                    }
                                }
                                break;
                            case Orientation.Vertical:
                                {
                                    // Vertical mirror of the branch above: height follows barSize
                                    // and width is held at barFullSize.
                                    if (height > barSize)
                                    {
                                        barSprite.Height = barSprite.Height - 1;
                                    }
                                    else if (height < barSize)
                                    {
                                        barSprite.Height = barSprite.Height + 1;
                                    }
                                    if (width > barFullSize)
                                    {
                                        barSprite.Width = barSprite.Width - (int)Math.Floor(Math.Max(1.0f, barSprite.Width / width));
                                    }
                                    else if (width < barFullSize)
                                    {
                                        barSprite.Width = barSprite.Width + (int)Math.Floor(Math.Max(1.0f, barSprite.Width / width));
                                    }
                                }
                                break;
                        }

                        height = barSprite.Height;
                        width = barSprite.Width;

                        ++counter;
                    }
                }

                {
                    // Recorded even when the bar was not resized, so
                    // UpdateDeltaOnTimeFunctionChange sees the latest progress.
                    this.displayedProgress = displayedProgress;
                }
            }
        }

        private void OnValueSet(float value)
        {
            this.Update();
        }

        /// <summary>
        /// A new fill duration or ease restarts the fill from the progress shown now.
        /// </summary>
        private void UpdateDeltaOnTimeFunctionChange()
        {
            // Only resets state: nothing here redraws, so the bar changes on the next Update.
            previousDisplayedProgress = displayedProgress;
            startFillTime = 0.0f;
        }

        #endregion

        private void OnUpdateDisplayedValue(object sender, EventArgs e)
        {
            Update(true);
        }

        protected override void OnManagedSpriteAdded(DisplayObject sprite, string spriteName)
        {
            switch (spriteName)
            {
                case "mcBackgroundSprite":
                    break;
                case "mcBarSprite":
                    // Only the first bar sprite is taken; while one is held, another added under
                    // this name leaves barSprite unchanged until OnManagedSpriteRemoved clears it.
                    if (barSprite == null)
                    {
                        barSprite = sprite;
                        // The full size is fixed at 100 regardless of the sprite's own dimensions.
                        barFullSize = 100;

                        
                        // Skipped while the constructor is placing sprites and before the script
                        // is set, so no resize runs on a half-built control.
                        if (!this.isInitializing && this.script != null)
                            this.Update();
                    }
                    break;

                case "mcBarDeltaSprite":
                    if (barDeltaSprite == null)
                    {
                        barDeltaSprite = sprite;
                        if (!this.isInitializing && this.script != null)
                            this.Update();
                    }
                    break;
            }
            // The base hook runs for every name, including the background, after this class has
            // updated its fields.
            base.OnManagedSpriteAdded(sprite, spriteName);
        }

        protected override void OnManagedSpriteRemoved(DisplayObject sprite, string spriteName)
        {
            switch (spriteName)
            {
                case "mcBackgroundSprite":
                    break;

                case "mcBarSprite":
                    if (barSprite != null)
                    {
                        // Clearing the field lets the next sprite added under this name become the
                        // bar.
                        barSprite = null;
                    }
                    break;

                case "mcBarDeltaSprite":
                    if (barDeltaSprite != null)
                    {
                        barDeltaSprite = null;
                    }
                    break;
            }
            base.OnManagedSpriteRemoved(sprite, spriteName);
        }

        protected override System.Collections.Generic.IEnumerable<string> GetManagedSpritesNames()
        {
            // The same three names serve as keys for the sprite properties and both add/remove
            // hooks.
            return new[] { "mcBackgroundSprite", "mcBarSprite", "mcBarDeltaSprite" };
        }

        private void SetSprites(DisplayObject backgroundSprite = null, DisplayObject barSprite = null, DisplayObject barDeltaSprite = null)
        {
            BackgroundSprite = backgroundSprite;
            BarSprite = barSprite;
            BarDeltaSprite = barDeltaSprite;
        }

        #region ProgressBar3

        /// <summary>
        /// Jumps straight to a value with no fill: progress, previous and displayed progress all
        /// take it and the fill timer resets. Unlike Value, the input is not clamped here.
        /// </summary>
        public void SetInitValue(float value)
        {
            startFillTime = 0.0f;
            progress = value;
            previousDisplayedProgress = progress;
            displayedProgress = progress;

            if (Sprite != null)
            {
                // Re-offers the current named children to the add hook; a bar or delta sprite
                // already held is kept, so this only fills empty slots.
                OnManagedSpriteAdded(BarSprite, "mcBarSprite");
                OnManagedSpriteAdded(BackgroundSprite, "mcBackgroundSprite");
                OnManagedSpriteAdded(BarDeltaSprite, "mcBarDeltaSprite");

                Update();
            }
        }
        #endregion

        #region ProgressBar4

        [System.ComponentModel.Browsable(false)]
        [Obsolete("Use Value property instead of Percent.")]
        public float Percent
        {
            // Forwards to Value, so the same clamping and redraw apply.
            set { this.Value = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [Obsolete]
        public bool IsFillMoving
        {
            set
            {
            }
        }
        #endregion

        #region IFastAccess

        /// <summary>
        /// Shared by every ProgressBar instance and handed to FastAccess on each fast write.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<ProgressBar>(__FastAccessMap, this, token, level, value);
        }

        #endregion
    }
}
