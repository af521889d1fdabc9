using System;
using System.ComponentModel;
using System.Diagnostics;

using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// Button presenting a text and a background.
    /// </summary>
    [UIControl("Controls/Button", false)]
    public class Button : Control, ILocalized
    {
        private DisplayObject labelSprite;
        protected string labelID;
        private string label;

        /// <summary>Gets and sets the textfield label.</summary>
        [Category("Configuration - Text")]
        [DefaultValue("LABEL")]
        public virtual String Label { get { return label; } set { label = value; LabelID = null; } }

        /// <summary>Gets and sets the text. This property is deprecated and it is included only for backward compatibility.</summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        [Category("Configuration - Text")]
        public string Text
        {
            // Setting Text goes through Label, which also clears LabelID.
            set { Label = value; }
        }

        /// <summary>String id to be taken from the string bundle resource files.</summary>
        [Category("Configuration - Text")]
        public virtual string LabelID
        {
            set
            {
                // Only a different id reloads the string. Clearing it through Label skips the
                // reload, since RefreshText ignores empty ids, so the label just set is kept.
                if (value != labelID)
                {
                    labelID = value;
                    RefreshText();
                }
            }
        }

        /// <summary>Obsolete function.</summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string StringID
        {
            set { LabelID = value; }
        }

        /// <summary>Gets and sets the background sprite of the button.</summary>
        [UISprite("EditorBackgroundSprite", typeof(Button))]
        [Category("Sprites")]
        public DisplayObject BackgroundSprite
        {
            set
            {
                // Assigning the same sprite again does nothing, so its stage handlers are not
                // attached twice.
                if (backgroundSprite == value)
                {
                    return;
                }

                // The old sprite is unsubscribed and removed first, so its stage events no longer
                // register or remove the keyboard handler.
                if (backgroundSprite != null)
                {
                    backgroundSprite.AddedToStage -= AddedToStageHandler;
                    backgroundSprite.RemovedFromStage -= RemovedFromStageHandler;
                    RemoveChild(backgroundSprite);
                }

                backgroundSprite = value;

                if (backgroundSprite != null)
                {
                    backgroundSprite.AddedToStage += AddedToStageHandler;
                    backgroundSprite.RemovedFromStage += RemovedFromStageHandler;
                    // The new sprite takes the button's current MouseEnabled.
                    if (backgroundSprite is InteractiveObject interactiveBackgroundSprite)
                        interactiveBackgroundSprite.MouseEnabled = mouseEnabled;

                    AddChild(backgroundSprite);
                }

                // Rasterize is reassigned only when it is already on, so its setter runs again
                // after the child change.
                if (Rasterize)
                {
                    Rasterize = true;
                }

                ActivateLayoutIfPossible();
            }
        }

        /// <summary>Gets and sets the hover sprite of the button.</summary>
        [Category("Sprites")]
        public DisplayObject HoverSprite
        {
            set
            {
                if (hoverSprite == value)
                {
                    return;
                }

                if (hoverSprite != null)
                {
                    hoverSprite.AddedToStage -= AddedToStageHandler;
                    hoverSprite.RemovedFromStage -= RemovedFromStageHandler;
                    RemoveChild(hoverSprite);
                }

                hoverSprite = value;

                if (hoverSprite != null)
                {
                    hoverSprite.AddedToStage += AddedToStageHandler;
                    hoverSprite.RemovedFromStage += RemovedFromStageHandler;
                    if (hoverSprite is InteractiveObject interactiveHoverSprite)
                        interactiveHoverSprite.MouseEnabled = mouseEnabled;

                    AddChild(hoverSprite);
                }

                // The hover sprite is anchored only when there is a background to anchor against.
                if (backgroundSprite != null)
                {
                    this.PositionSpriteToAnchor(hoverSprite, this.hoverSpriteHorizontalAnchor, this.hoverSpriteVerticalAnchor);
                }

                if (Rasterize)
                {
                    Rasterize = true;
                }

                ActivateLayoutIfPossible();
            }
        }

        /// <summary>Gets and sets the textfield sprite of the button.</summary>
        [Category("Sprites")]
        [UISprite("EditorLabelSprite", typeof(Button))]
        public DisplayObject LabelSprite
        {
            set
            {
                if (labelSprite == value)
                {
                    return;
                }

                if (labelSprite != null)
                {
                    labelSprite.AddedToStage -= AddedToStageHandler;
                    labelSprite.RemovedFromStage -= RemovedFromStageHandler;
                    RemoveChild(labelSprite);
                }

                labelSprite = value;
                if (value != null)
                {
                    value.AddedToStage += AddedToStageHandler;
                    value.RemovedFromStage += RemovedFromStageHandler;
                    if (value is InteractiveObject interactiveValue)
                        interactiveValue.MouseEnabled = mouseEnabled;

                    AddChild(labelSprite);

                    // The label text is pushed into the label sprite's text field, through
                    // GetTextfield: the sprite itself or the first text field it holds.
                    if (label != null)
                    {
                        this.GetTextfield(labelSprite).Text = label;
                    }
                }

                if (backgroundSprite != null)
                {
                    // Revert DisplayObject back to its original state, prior to used as a Button label

                    if(value == null)
                    {
                        var backgroundContainer = backgroundSprite as DisplayObjectContainer;
                        for(int i=0; backgroundContainer != null && i<backgroundContainer.NumChildren; i++)
                        {
                            DisplayObject child = backgroundContainer.GetChildAt(i);
                            if (child is Textfield)
                            {
                                Textfield t = child as Textfield;

                                // Position
                                t.Y = 0;
                                t.X = 0;

                                // Alignment
                                t.Align = TextFormatAlign.Left;
                                t.Multiline = false;
                                t.VAlign = TextFormatVAlign.Top;

                                // Affected by child alignment above
                                t.AutoSize = TextAutoSizeMode.None;
                            }
                        }

                        AutoEmbedFonts = false;
                    }
                    else
                    {
                        // A non-null label is anchored, and its textfield gets embedded fonts when
                        // autoEmbedFonts is set.
                        this.PositionSpriteToAnchor(labelSprite, this.labelSpriteHorizontalAnchor, this.labelSpriteVerticalAnchor);

                        // Set up labelsprite object
                        if (autoEmbedFonts)
                        {
                            Textfield t = GetTextfield();
                            if (t != null)
                            {
                                t.EmbedFonts = true;
                            }
                        }
                    }
                }

                if (Rasterize)
                {
                    Rasterize = true;
                }

                ActivateLayoutIfPossible();
            }
        }


        /// <summary>Gets the label textfield. This property is deprecated and it is included only for backward compatibility.</summary>
        [Obsolete("Please use LabelSprite")]
        [Browsable(false)]
        public Textfield Textfield
        {
            get
            {
                if (labelSprite is Textfield)
                {
                    return (Textfield)labelSprite;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>Sets the label textfield. This property is deprecated and it is included only for backward compatibility.</summary>
        [Obsolete("Please use LabelSprite instead")]
        protected Textfield tf
        {
            set { LabelSprite = value; }
        }

        #region Editor sprite functions
        public static Func<DisplayObject> EditorBackgroundSprite { set { GetEditorBackgroundSprite = value; } }
        public static Func<DisplayObject> EditorLabelSprite { set { GetEditorLabelSprite = value; } }

        static Func<DisplayObject> GetEditorBackgroundSprite = delegate () { return null; };
        static Func<DisplayObject> GetEditorLabelSprite = delegate () { return null; };
        #endregion

        /// <summary>Creates a new Button object.</summary>
        public Button()
        {
            // The display list's touches drive the button: a touch going down presses it, one
            // leaving it rolls out, and a tap releases and clicks it.
            TouchBegin += OnTouchDown;
            TouchOver += OnOver;
            TouchOut += OnTouchLeft;
            TouchTap += OnTap;
        }

        /// <summary>
        /// A touch went down on the button: it is held down by that pointer until released.
        /// </summary>
        private void OnTouchDown(object sender, TouchEventArgs touchEvent)
        {
            TrackPointer(touchEvent);
            state = ButtonState.Down;
            pressed = 1;
            if (stage != null)
                stage.LastElementTouchDown = this;
            OnOver(sender, touchEvent);
        }

        private void OnTouchLeft(object sender, TouchEventArgs touchEvent)
        {
            TrackPointer(touchEvent);
            state = ButtonState.Out;
            OnOut(sender, touchEvent);
        }

        private void TrackPointer(TouchEventArgs touchEvent)
        {
            mouseX = touchEvent.LocalX;
            mouseY = touchEvent.LocalY;
            globalX = touchEvent.StageX;
            globalY = touchEvent.StageY;
            pointerId = touchEvent.TouchPointID;
        }

        /// <summary>
        /// Every sprite subscribed above reaches this on stage entry, each time registering
        /// OnKeyDown on the stage.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            eventHandlerKeeper.AddHandler(stage, KeyboardEventArgs.KEY_DOWN, OnKeyDown);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            eventHandlerKeeper.RemoveHandler(stage, KeyboardEventArgs.KEY_DOWN, OnKeyDown);
        }

        /// <summary>
        /// Release is handled first. CLICK fires only if the release handlers did not remove the
        /// button.
        /// </summary>
        protected virtual void OnTap(object sender, TouchEventArgs touchEvent)
        {
            OnRelease(sender, touchEvent);
            if (IsRemoved || IsRemoving)
            {
                return;
            }
            eventHandlerKeeper.FireEvent(this, ButtonEventArgs.CLICK, ButtonEventArgs.Create(mouseX, mouseY, globalX, globalY, ButtonEventArgs.CLICK, pointerId));
        }

        protected virtual void OnOver(object sender, TouchEventArgs touchEvent)
        {
            // The extra logging applies only when this button is an Arrow.
            var s = this as Arrow;
            if (s != null)
            {
                Debug.WriteLine("[{0}] OnOver", GetType());
            }

            if (state == ButtonState.Down)
            {

                if (stage.LastElementTouchDown != this)
                {
                    stage.LastElementTouchDown = this;
                }

                if (s != null)
                {
                    Debug.WriteLine("[{0}] PRESS", GetType());
                }
                var e = ButtonEventArgs.Create(mouseX, mouseY, globalX, globalY, ButtonEventArgs.PRESS, pointerId);
                // Hardware input fires the generic press event plus a stick- or bumper-specific
                // one.
                if (IsHardwareEvent(touchEvent))
                {
                    SendHardwareButtonEvent(e, ButtonEventArgs.PRESS, pointerId);

                    if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.R_PRESS, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_R_PRESS, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_L_PRESS, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.L_PRESS, e);
                    }
                }
                // OnPress runs before PRESS fires. If a subclass removes the button there, PRESS
                // is not fired.
                OnPress(this, touchEvent);
                if (IsRemoved || IsRemoving)
                {
                    return;
                }
                eventHandlerKeeper.FireEvent(this, ButtonEventArgs.PRESS, e);
            }
        }

        protected virtual void OnOut(object sender, TouchEventArgs touchEvent)
        {
            if (state == ButtonState.Out)
            {
                // Release runs on rollout only when pressed is 1. The ROLL_OUT event fires in either
                // case, unless the button was removed.
                if (pressed == 1)
                {
                    OnRelease(this, touchEvent);
                }
                if (IsRemoved || IsRemoving)
                {
                    return;
                }

                if (Debugger.IsAttached)
                {
                    Debug.WriteLine(string.Format("[{0}] ROLLOUT", GetType()));
                }

                eventHandlerKeeper.FireEvent(this, ButtonEventArgs.ROLL_OUT, ButtonEventArgs.Create(mouseX, mouseY, globalX, globalY, ButtonEventArgs.ROLL_OUT, pointerId));
            }
        }

        protected virtual void OnPress(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// A key went down while the button is on stage; subclasses that answer keys override it.
        /// </summary>
        protected virtual void OnKeyDown(object sender, EventArgs e)
        {
        }

        protected virtual void OnRelease(object sender, TouchEventArgs touchEvent)
        {
            // e is built while pressed is still 1, so it carries true. The RELEASE_OUTSIDE event
            // built after pressed is cleared carries false.
            ButtonEventArgs e = ButtonEventArgs.Create(mouseX, mouseY, globalX, globalY, ButtonEventArgs.RELEASE, pointerId, flag2, pressed == 1);

            // pressed is cleared so the outside release fires once. When pressed is 0, only hardware
            // input fires anything from this method.
            if (pressed == 1)
            {
                pressed = 0;
                if (IsHardwareEvent(touchEvent))
                {
                    SendHardwareButtonEvent(e, ButtonEventArgs.RELEASE_OUTSIDE, pointerId);

                    if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.L_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.R_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_R_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_L_RELEASE, e);
                    }
                }
                eventHandlerKeeper.FireEvent(this, ButtonEventArgs.RELEASE_OUTSIDE, ButtonEventArgs.Create(mouseX, mouseY, globalX, globalY, ButtonEventArgs.RELEASE_OUTSIDE, pointerId, flag2, pressed == 1));
            }
            else
            {
                if (IsHardwareEvent(touchEvent))
                {
                    SendHardwareButtonEvent(e, ButtonEventArgs.RELEASE, pointerId);

                    if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.L_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RS)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.R_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.RB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_R_RELEASE, e);
                    }
                    else if (touchEvent.HardwareInputType == TouchEventArgs.HardwareInput.LB)
                    {
                        eventHandlerKeeper.FireEvent(this, ButtonEventArgs.BUMPER_L_RELEASE, e);
                    }
                }
            }
        }

        protected virtual void LanguageChangedHandler(Culture? from, Culture to)
        {
            RefreshText();
        }

        /// <summary>
        /// A null or empty id leaves label unchanged. Only the label field is updated here, not the
        /// label sprite.
        /// </summary>
        public virtual void RefreshText()
        {
            if (!string.IsNullOrEmpty(labelID))
            {
                label = this.GetString(labelID);
            }
        }

        protected override void OnManagedSpriteAdded(DisplayObject sprite, string spriteName)
        {
            switch (spriteName)
            {
                case BACKGROUND_SPRITE_NAME:
                    BackgroundSprite = sprite;
                    break;
                case LABEL_SPRITE_NAME:
                    LabelSprite = sprite;
                    break;
                case HOVER_SPRITE_NAME:
                    HoverSprite = sprite;
                    break;
            }
        }

        #region Sprites, state and pointer

        public const string BACKGROUND_SPRITE_NAME = "background";
        public const string LABEL_SPRITE_NAME = "label";
        public const string HOVER_SPRITE_NAME = "hover";

        private DisplayObject backgroundSprite;
        private DisplayObject hoverSprite;
        private HorizontalAnchor labelSpriteHorizontalAnchor = HorizontalAnchor.Center;
        private VerticalAnchor labelSpriteVerticalAnchor = VerticalAnchor.Center;
        private HorizontalAnchor hoverSpriteHorizontalAnchor = HorizontalAnchor.Center;
        private VerticalAnchor hoverSpriteVerticalAnchor = VerticalAnchor.Center;
        private bool autoEmbedFonts;

        private readonly EventHandlerKeeper eventHandlerKeeper = new EventHandlerKeeper();

        /// <summary>
        /// Where the pointer stands towards the button.
        /// </summary>
        private ButtonState state;

        /// <summary>
        /// 1 while the button is pressed, so that its release is reported once.
        /// </summary>
        private int pressed;

        private bool flag2;

        /// <summary>
        /// The pointer's place on the button and on the stage, and its id, as the last touch left
        /// them.
        /// </summary>
        private float mouseX, mouseY, globalX, globalY;
        private int pointerId;

        /// <summary>
        /// Whether the label's text field gets embedded fonts when a label is set.
        /// </summary>
        public bool AutoEmbedFonts { set { autoEmbedFonts = value; } }

        /// <summary>
        /// The text field of the label sprite: the sprite itself, or the first text field it holds.
        /// </summary>
        protected Textfield GetTextfield()
        {
            return GetTextfield(labelSprite);
        }

        protected Textfield GetTextfield(DisplayObject sprite)
        {
            if (sprite is Textfield textfield)
                return textfield;
            var container = sprite as DisplayObjectContainer;
            for (int i = 0; container != null && i < container.NumChildren; i++)
            {
                if (container.GetChildAt(i) is Textfield child)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Places the sprite over the background by the anchors.
        /// </summary>
        protected void PositionSpriteToAnchor(DisplayObject sprite, HorizontalAnchor hAnchor, VerticalAnchor vAnchor)
        {
            if (sprite == null || backgroundSprite == null)
                return;
            UILayout.AlignTo(sprite, new Ixtarex.Engine.UI.Flash.Geom.Rectangle(backgroundSprite.X, backgroundSprite.Y, backgroundSprite.Width, backgroundSprite.Height), vAnchor, hAnchor);
        }

        /// <summary>
        /// A button on stage lays itself out again when its sprites change.
        /// </summary>
        protected void ActivateLayoutIfPossible()
        {
            if (Stage != null)
                UpdateLayout();
        }

        /// <summary>
        /// The text of a string id in the language shown, from the string tables of the world the
        /// button's stage belongs to; null off stage or when no table holds it.
        /// </summary>
        protected string GetString(string stringId)
        {
            var formatter = Stage?.World?.Root?.GetComponentInChildren<LocalizationFormatterComponent>();
            return formatter?.GetString(new LocId(stringId), LocalizationManager.MainLanguage);
        }

        protected DisplayObject CreateEmptySprite()
        {
            return new Sprite();
        }

        protected static bool IsHardwareEvent(TouchEventArgs touchEvent)
        {
            return touchEvent != null && touchEvent.HardwareInputType != TouchEventArgs.HardwareInput.None;
        }

        /// <summary>
        /// A pad's button acted on this one: the stage hears of it.
        /// </summary>
        protected void SendHardwareButtonEvent(ButtonEventArgs e, string type, int pointerId)
        {
            if (stage != null)
                eventHandlerKeeper.FireEvent(stage, type, ButtonEventArgs.Create(e.LocalX, e.LocalY, e.StageX, e.StageY, type, pointerId, e.Flag, e.Pressed));
        }

        #endregion

        protected override void OnManagedSpriteRemoved(DisplayObject sprite, string spriteName)
        {
            // An empty sprite is created on every call, even for names not handled below, and
            // replaces the removed one so the slot is never left null.
            DisplayObject emptySprite = this.CreateEmptySprite();
            switch (spriteName)
            {
                case BACKGROUND_SPRITE_NAME:
                    BackgroundSprite = emptySprite;
                    break;
                case LABEL_SPRITE_NAME:
                    LabelSprite = emptySprite;
                    break;
                case HOVER_SPRITE_NAME:
                    HoverSprite = emptySprite;
                    break;
            }
        }
    }
}
