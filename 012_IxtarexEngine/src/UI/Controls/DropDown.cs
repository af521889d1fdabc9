/*
 * DropDown shows a button sprite; a tap on it lays the control out and brings an options container
 * to the top of the stage, holding one clip per OptionData. Options are stored lazily: setting
 * Options marks them dirty, and SetOptionsClips rebuilds the clips on the next open or when
 * OptionSprite is set. Tapping an option clip selects its OptionData, updates the button's look,
 * raises ValueChange with the old and new option values, runs the option's SelectCallback and
 * closes the list. While the list is open, a tap anywhere on the stage toggles it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// One entry in the list. Label and LabelID go to the option clip and to the button, Value is
    /// what Value and SetInitValue match against and what change events report, and SelectCallback
    /// runs after the entry is chosen.
    /// </summary>
    public struct OptionData
    {
        public string Label { set; get; }
        public string LabelID { set; get; }
        public object Value { set; get; }
        public Action<OptionData> SelectCallback { set; get; }
    }

    public class DropDown : Control, IValueProvider<object>, IValueProvider, IFastAccess
    {
        /// <summary>
        /// The same factory builds the clips in the list and, after a choice, the display placed
        /// into the button. For the list it must not return null.
        /// </summary>
        public delegate DisplayObject CreateItemDelegate(OptionData option);

        public delegate void ItemSetSelectedDelegate(DisplayObject item, bool selected);

        /// <summary>
        /// The member names double as the names under which sprites are registered with the base
        /// control's SpritesManager.
        /// </summary>
        enum SpriteType
        {
            Custom,
            ButtonSprite,
            OptionSprite,
            OptionsBackgroundSprite
        }

        public CreateItemDelegate CreateItemFunction;
        public ItemSetSelectedDelegate ItemSetSelected;

        private IEnumerable<OptionData> options;

        private DisplayObject buttonSprite;
        private DisplayObject optionSprite;
        private DisplayObject optionsBackgroundSprite;
        private ContainerControl optionsContainer;

        private Type itemType;

        private Dictionary<DisplayObject, OptionData> optionBySprite;
        private OptionData selectedOption;

        /// <summary>
        /// Options sets this flag and SetOptionsClips clears it, so clips are rebuilt only once for
        /// each new set of options.
        /// </summary>
        private bool optionsAreDirty;

        private bool isExpanded;

        private string label;
        private string labelID;

        private bool hideSelected;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public string Label
        {
            set
            {
                label = value;

                // SetSprite also copies the stored label onto any sprite set later.
                if (buttonSprite != null)
                    buttonSprite.CachedTransform.SetProperty("label", label);
            }
        }

        public string LabelID
        {
            set
            {
                labelID = value;

                if (buttonSprite != null)
                {
                    buttonSprite.CachedTransform.SetProperty("labelID", labelID);
                    // Labels are reloaded after the id changes, so the button shows the new text.
                    buttonSprite.CachedMovieClip.ReloadLabels();
                }
            }
        }

        public object Value
        {
            set
            {
                // Matching uses Object.Equals, so a null value matches an option whose Value is
                // null. Only the first match is selected, and no match leaves the selection
                // unchanged. Options must be set first, because Where throws on null options.
                IEnumerable<OptionData> search = options.Where(option => Object.Equals(option.Value, value));

                if (search.Any())
                    SetSelectedOption(search.First());
            }
        }

        public DisplayObject ButtonSprite
        {
            set
            {
                SetSprite(value, SpriteType.ButtonSprite);
            }
        }

        public DisplayObject OptionSprite
        {
            set
            {
                SetSprite(value, SpriteType.OptionSprite);

                // SetOptionsClips rebuilds only while the options are dirty, so this call does
                // nothing after an unchanged rebuild.
                SetOptionsClips();
            }
        }

        public DisplayObject OptionsBackgroundSprite
        {
            set
            {
                SetSprite(value, SpriteType.OptionsBackgroundSprite);
            }
        }

        public ContainerControl OptionsContainer
        {
            get { return optionsContainer; }
            private set { optionsContainer = value; }
        }

        public IEnumerable<OptionData> Options
        {
            set
            {
                this.optionsAreDirty = true;
                this.options = value;

                // The button is visible only while there is at least one option. buttonSprite must
                // already be set.
                buttonSprite.Visible = options != null && options.Any();
            }
        }

        public bool HideSelected
        {
            set
            {
                // True hides the background sprite and shows the options container; false shows
                // the background and hides the container.
                if (value)
                {
                    optionsBackgroundSprite.Visible = false; 
                }
                else
                {
                    optionsBackgroundSprite.Visible = true;
                }

                optionsContainer.Visible = value;
            }
        }

        public Action<object> Expand;
        public Action<object> Contract;

        public bool IsExpanded
        {
            set
            {
                // An unchanged value returns early, so the change event and open or close do not
                // repeat.
                if (isExpanded == value)
                    return;

                // The event carries the old and new expansion states and fires before the list
                // opens or closes.
                TriggerChange(isExpanded, value);

                isExpanded = value;

                if (isExpanded)
                    Open();
                else
                    Close();
            }
        }

        public OptionData SelectedOptionData
        {
            get { return selectedOption; }
        }

        public DisplayObject SelectedOptionSprite
        {
            set
            {
                DisplayObjectContainer item;

                // Only a button that is a container can take the new display: its children are
                // cleared, the new display is added and ItemSetSelected is reset. Any other button
                // ignores the value.
                if ((item = buttonSprite as DisplayObjectContainer) != null)
                {
                    this.ItemSetSelected = null;
                    item.Children.Clear();
                    item.AddChild(value);
                }
            }
        }

        public DropDown(DisplayObject buttonSprite = null, DisplayObject optionSprite = null, DisplayObject optionsBackgroundSprite = null)
        {
            this.SetSprites(buttonSprite, optionSprite, optionsBackgroundSprite);
        }

        public DropDown() : this(null, null, null)
        {

        }

        private void OnTap(object sender, TouchEventArgs touchEvent)
        {
            ToggleOpen();
        }

        private void ToggleOpen()
        {
            // Layout is refreshed before the state flips, so the control's position is current
            // when the list opens.
            UpdateLayout();

            isExpanded = !isExpanded;

            if (isExpanded)
                Open();
            else
                Close();
        }

        private void Open()
        {
            SetOptionsClips();

            // Removing and then re-adding the container puts it last among the stage's children,
            // drawn above the rest.
            Stage.Children.Remove(optionsContainer);
            Stage.AddChild(optionsContainer);
            // The listener stays until Close, and each tap on the stage calls ToggleOpen.
            Stage.EventManager.AddEventListener(TouchEventType.TAP, OnTouchStage);

            if (Expand != null)
                Expand.Invoke(null);
        }

        private void Close()
        {
            Stage.Children.Remove(optionsContainer);
            Stage.EventManager.RemoveEventListener(TouchEventType.TAP, OnTouchStage);

            if (Contract != null)
                Contract.Invoke(null);
        }

        private void OnTouchStage(object sender, TouchEventArgs touchEvent)
        {
            ToggleOpen();
        }

        private void SetOptionsClips()
        {
            if (this.optionsAreDirty == false)
                return;

            this.optionsAreDirty = false;

            // Clips from the previous build are removed from the container before the map is
            // replaced.
            if (optionBySprite != null)
                foreach (DisplayObject oldClip in optionBySprite.Keys)
                    optionsContainer.RemoveChild(oldClip);

            // options is enumerated twice, once by Count for the capacity and once by the loop, so
            // a lazy sequence is evaluated twice. Null options throw here.
            optionBySprite = new Dictionary<DisplayObject, OptionData>(options.Count());

            foreach (OptionData option in this.options)
            {
                DisplayObject optionClip;

                CreateItemDelegate createItemFunction;

                if ((createItemFunction = this.CreateItemFunction) != null)
                {
                    // A custom factory takes precedence over copying optionSprite.
                    optionClip = createItemFunction(option);

                    if (optionClip == null)
                        throw new Exception("DropDown.CreateItemFunction must return a valid DisplayObject");
                }
                else
                {
                    DisplayObject container;

                    using (Pool p = Pool.Get())
                    {
                        // Without a factory, each clip is a copy of optionSprite made by the
                        // stage, so the control must be on stage when the clips are rebuilt.
                        container = Stage.CreateMovieFromMovie(optionSprite);
                    }

                    optionClip = container;
                }

                BMWidget optionWidget;

                // A BMWidget clip takes the option's label and label id through SetProperties.
                if ((optionWidget = optionClip as BMWidget) != null)
                {
                    BMWidgetProperties properties = new BMWidgetProperties();

                    properties.Label = option.Label;
                    properties.LabelID = option.LabelID;

                    optionWidget.SetProperties(properties);
                }

                // OptionSelected finds the option from the tapped clip through optionBySprite, so
                // the handler needs no captured option.
                optionClip.DoTap += (sender, eventArgs) =>
                {
                    OptionSelected(sender as DisplayObject);
                };

                optionBySprite.Add(optionClip, option);
                optionsContainer.AddChild(optionClip);
            }

            // The background sprite becomes the container's auto-fit and position sprite, and the
            // container's scale is reset to 1 on both axes.
            optionsContainer.AutoFitSprite = this.optionsBackgroundSprite;
            optionsContainer.PositionSprite = this.optionsBackgroundSprite;
            optionsContainer.CachedTransform.SetScale(1, 1);
        }

        private void OptionSelected(DisplayObject sprite)
        {
            // The clip is looked up in the map built by the last SetOptionsClips; a sender that is
            // not in it throws.
            SetSelectedOption(optionBySprite[sprite]);
            // This sets the field, not IsExpanded, so this line raises no change event for the
            // expansion state.
            isExpanded = false;
            Close();
        }

        private void SetSelectedOption(OptionData option)
        {
            // With a factory, the button receives a new display built for the option. Otherwise a
            // BMWidget button takes the option's label, keeps its LabelID when the option has
            // none, and IsExpanded = false closes an open list.
            if (CreateItemFunction != null)
            {
                SelectedOptionSprite = CreateItemFunction(option);
            }
            else
            {
                BMWidget selectedOptionWidget = buttonSprite as BMWidget;

                if (selectedOptionWidget != null)
                {
                    selectedOptionWidget.Label = option.Label;

                    if (option.LabelID != null)
                        selectedOptionWidget.LabelID = option.LabelID;
                }

                IsExpanded = false;
            }

            // The event is raised before the new option is stored. For the first selection the
            // previous Value is null, so it fires whenever the control is on stage with listeners.
            this.TriggerChange(selectedOption.Value, option.Value);

            selectedOption = option;

            if (selectedOption.SelectCallback != null)
                selectedOption.SelectCallback(selectedOption);
        }

        /// <summary>
        /// Uses the same matching as the Value setter. A match goes through SetSelectedOption, so
        /// change events and SelectCallback run here too.
        /// </summary>
        public void SetInitValue(object value)
        {
            IEnumerable<OptionData> search = options.Where(option => Object.Equals(option.Value, value));

            if (search.Any())
                this.SetSelectedOption(search.First());
        }

        private void SetSprite(DisplayObject sprite, SpriteType spriteType = SpriteType.Custom)
        {
            // The previous sprite is looked up by the enum name, the same key that is used when
            // the sprite is registered.
            DisplayObject previousSprite = GetManagedSprite(spriteType.ToString());

            if ((previousSprite != null))
            {
                switch (spriteType)
                {
                    case SpriteType.OptionsBackgroundSprite:
                        // A background is held by the options container rather than by this
                        // control, so both of its container roles are removed and cleared.
                        optionsContainer.RemoveChild(optionsContainer.AutoFitSprite);
                        optionsContainer.RemoveChild(optionsContainer.PositionSprite);
                        optionsContainer.AutoFitSprite = null;
                        optionsContainer.PositionSprite = null;
                        break;
                    default:
                        RemoveChild(GetManagedSprite(spriteType.ToString()));
                        break;
                }
            }

            switch (spriteType)
            {
                case SpriteType.ButtonSprite:
                    buttonSprite = sprite;
                    break;
                case SpriteType.OptionSprite:
                    optionSprite = sprite;
                    break;
                case SpriteType.OptionsBackgroundSprite:
                    optionsBackgroundSprite = sprite;
                    break;
            }

            // A null sprite leaves the field cleared and stops here, with no tap handler and no
            // registration.
            if (sprite == null)
                return;

            // Every sprite given to the control, the background included, toggles the list when
            // tapped.
            sprite.DoTap += OnTap;

            switch (spriteType)
            {
                case SpriteType.OptionsBackgroundSprite:
                    optionsContainer.AutoFitSprite = sprite;
                    optionsContainer.PositionSprite = sprite;
                    break;
                default:
                    sprite.CachedTransform.SetProperty("label", label);
                    sprite.CachedTransform.SetProperty("labelID", labelID);
                    // The string argument resolves to Control.SetSprite, which registers the
                    // sprite under the enum name and adds it as a child of this control.
                    SetSprite(sprite, spriteType.ToString());
                    break;
            }
        }

        private void SetSprites(DisplayObject buttonSprite = null, DisplayObject optionSprite = null, DisplayObject optionsBackgroundSprite = null)
        {
            // Layout runs before any of the three sprites is set.
            UpdateLayout();

            SetSprite(buttonSprite, SpriteType.ButtonSprite);
            SetSprite(optionSprite, SpriteType.OptionSprite);
            SetSprite(optionsBackgroundSprite, SpriteType.OptionsBackgroundSprite);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each token selects one property setter and casts the value to that property's type.
            // An unlisted token is ignored, and a value of another type throws
            // InvalidCastException.
            switch(token)
            {
                case 1694:
                    this.Label = (string)value;
                    break;
                case 72605:
                    this.LabelID = (string)value;
                    break;
                case 4114883:
                    this.Value = value;
                    break;
                case 252040008:
                    this.ButtonSprite = (DisplayObject)value;
                    break;
                case 1475131094:
                    this.OptionSprite = (DisplayObject)value;
                    break;
                case 1512248131:
                    this.OptionsBackgroundSprite = (DisplayObject)value;
                    break;
                case 1317901649:
                    this.OptionsContainer = (ContainerControl)value;
                    break;
                case 1037255907:
                    this.Options = (System.Collections.Generic.IEnumerable<OptionData>)value;
                    break;
                case 1296493069:
                    this.HideSelected = (bool)value;
                    break;
                case 236016650:
                    this.IsExpanded = (bool)value;
                    break;
                case 562518039:
                    this.SelectedOptionSprite = (DisplayObject)value;
                    break;
            }
        }
    }
}
