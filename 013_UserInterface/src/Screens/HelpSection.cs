/*
 * Help screen listing nine help categories in scrollArea, each held by a child named with the sub
 * prefix and its index. ShowMainSection resets every item and gives it two border bitmaps and a
 * tap handler. It labels the first item as the title with an X and the rest with an arrow. Tapping
 * an item opens its subsection, which replaces the holder's children with one text field per
 * entry, using localization keys built from the category key and a 1-based index. While a
 * subsection is open the close button is detached, and tapping the holder (except the first)
 * returns to the list.
 */
namespace UserInterface.Screens
{
    using System;

    using Ixtarex.Aspects;

    using Buttons;
    
    using Components;

    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;

    using MovieClips;
    using Ixtarex.Engine.UI.Flash.Geom;


    public class HelpSection : UIMenu, IFastAccess
    {
        /// <summary>
        /// Prefix of the item names in scrollArea: item i is "sub" + i, for example "sub3".
        /// </summary>
        private const string SubItemPrefix = "sub";

        public MovieClip bg;
        public MovieClip scrollArea;
        public Textfield textHelp;
        public Textfield textTitle;
        public Textfield bottomMask;
        public UIButton btnClose;

        private Bitmap logo;

        /// <summary>
        /// -1 while the main list is shown; otherwise the index of the open subsection.
        /// </summary>
        private int CurrentSubsection = -1;

        /// <summary>
        /// Localization keys of the nine items, with index 0 as the title row. Subsection entries
        /// add "_" and a 1-based number, for example UI_HELP_HOW_TO_PLAY_2.
        /// </summary>
        private readonly string[] MainCategories = 
        {
            "UI_HELP_HOW_TO_PLAY",
            "UI_HELP_HOW_TO_SLIDE_1",
            "UI_HELP_HOW_TO_SLIDE_2",
            "UI_HELP_HOW_TO_SLIDE_3",
            "UI_HELP_HOW_TO_SLIDE_4",
            "UI_HELP_HOW_TO_SLIDE_5",
            "UI_HELP_HOW_TO_SLIDE_6",
            "UI_HELP_HOW_TO_SLIDE_7",
            "UI_HELP_HOW_TO_SLIDE_8"
        };

        /// <summary>
        /// Entry count per category, parallel to MainCategories. For example, index 0 has 3
        /// entries, giving keys ending _1 to _3.
        /// </summary>
        private readonly int[] SubCategoriesLength =
        {
            3,
            1,
            1,
            3,
            1,
            1,
            1,
            1,
            1
        };

        private bool[] SubCategoriesOpened;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            SubCategoriesOpened = new bool[9];

            logo = new Bitmap("Textures/UI/GUI/MAIN_MENU_PLAY/IP_LOGO/logo_planeta_h.pvr");
            // The logo is sized from bg's scale values, added as a child and moved to the origin.
            logo.Position = new Rectangle(0, 0, bg.ScaleX, bg.ScaleY);
            logo.Scale = new Vector2(0.96f, 1.08f);
            logo.IsCentered = false;
            GameObject.AddChild(logo);

            logo.MoveChildTo(0, 0);
            ShowMainSection();

            btnClose.TouchTap += BtnClose_TouchTap;
        }

        public void ShowMainSection()
        {
            // Leaving a subsection clears that holder's children and listeners, reattaches the
            // close button that MainItem_TouchTap removed, and returns the index to -1.
            if(CurrentSubsection > -1)
            {
                scrollArea.GetChildByName(SubItemPrefix + CurrentSubsection).GameObject.RemoveAllChildren();
                scrollArea.GetChildByName(SubItemPrefix + CurrentSubsection).GameObject.RemoveAllEventListeners();
                btnClose.TouchTap -= BtnClose_TouchTap;
                btnClose.TouchTap += BtnClose_TouchTap;
                CurrentSubsection = -1;
            }

            scrollArea.X = 0f;

            // Expects scrollArea to hold sub0 to sub8, each with text, text_x and text_arrow
            // children.
            for (int i = 0; i< MainCategories.Length; i++)
            {
                scrollArea.GetChildByName(SubItemPrefix + i).X = 0f;
                scrollArea.GetChildByName(SubItemPrefix + i).Y = 0f;

                Textfield text = scrollArea.GetChildByName(SubItemPrefix + i).GameObject.GetChildByName<Textfield>("text");
                Textfield textX = scrollArea.GetChildByName(SubItemPrefix + i).GameObject.GetChildByName<Textfield>("text_x");
                Textfield textArrow = scrollArea.GetChildByName(SubItemPrefix + i).GameObject.GetChildByName<Textfield>("text_arrow");

                Bitmap borderTop = new Bitmap("Textures/UI/TUTORIAL/BOTONES/Boton_Tutorial_" + (i == 0 ? "title" : "ver_mas") + ".png");
                borderTop.Position = new Rectangle(0, 0, text.Width, text.Height);

                Bitmap borderBot = new Bitmap("Textures/UI/TUTORIAL/BOTONES/Boton_Tutorial_" + (i == 0 ? "title" : "ver_mas") + ".png");
                borderBot.Position = new Rectangle(0, 0, text.Width, text.Height);

                scrollArea.GetChildByName<MovieClip>(SubItemPrefix + i).GameObject.AddChild(borderTop);
                scrollArea.GetChildByName<MovieClip>(SubItemPrefix + i).GameObject.AddChild(borderBot);

                scrollArea.GetChildByName(SubItemPrefix + i).TouchTap += MainItem_TouchTap;

                // Items after the first show their label with a trailing space and a centered ">"
                // offset by half its width, and hide the X. Item 0 shows the title, places the X
                // at half the title width and hides the arrow.
                if (i > 0)
                {
                    text.Text = Localization.Get(MainCategories[i])+" ";
                    
                    textArrow.Text = ">";
                    textArrow.TextAlignment = HorizontalAlignment.Center;
                    textArrow.TextBaseline = BaselineAlignment.Middle;
                    textArrow.X = textArrow.TextFormat.TextWidth / 2f;

                    textX.Alpha = 0;
                    continue;
                }

                text.Text = Localization.Get(MainCategories[i]);
                textX.Text = "X";
                textX.X = text.TextFormat.TextWidth/2f;
                
                textArrow.Alpha = 0;
            }
        }

        public void ShowSubSection(int subsection)
        {
            CurrentSubsection = subsection;

            scrollArea.X = 0f;

            // The holder's listeners and children are cleared on the first entry only, so the
            // later entries accumulate. Example: subsection 3 has length 3, giving text_1 to
            // text_3 from UI_HELP_HOW_TO_SLIDE_3_1 to UI_HELP_HOW_TO_SLIDE_3_3.
            for (int i = 0; i < SubCategoriesLength[subsection]; i++)
            {
                MovieClip subsectionHolder = scrollArea.GetChildByName<MovieClip>(SubItemPrefix + subsection);
                if (i == 0)
                {
                    subsectionHolder.GameObject.RemoveAllEventListeners();
                    subsectionHolder.GameObject.RemoveAllChildren();
                }

                subsectionHolder.X = 0f;
                subsectionHolder.Y = 0f;

                Textfield text = new Textfield(null, 0, 0x00ffff);
                text.TextAlignment = HorizontalAlignment.Left;
                text.TextBaseline = BaselineAlignment.Top;
                text.TabEnabled = true;
                text.WordWrap = true;
                text.Multiline = true;
                text.Text = Localization.Get(MainCategories[subsection] + "_" + (i + 1));
                text.Name = "text_" + (i + 1);
                // Starts at x 10 and is the holder's ScaleX minus 80 wide; the height grows with
                // the text because AutoSize is vertical.
                text.Position = new Rectangle(10, 0, subsectionHolder.ScaleX - 80, 0);
                text.AutoSize = TextFieldAutoSize.Vertical;
                text.OnSizeChanged += HelpSectionSubItemOnSizeChanged;

                subsectionHolder.GameObject.AddChild(text);

                if (SubCategoriesLength[subsection] > 0)
                {
                    Textfield textX = subsectionHolder.GameObject.GetChildByName<Textfield>("text_x");
                    Textfield textArrow = subsectionHolder.GameObject.GetChildByName<Textfield>("text_arrow");

                    if (textX != null)
                        textX.X = text.TextFormat.TextWidth / 2f;
                    if (textArrow != null)
                        textArrow.X = textArrow.TextFormat.TextWidth / 2f;
                }

                // Removing before adding keeps a single handler that returns to the main list when
                // the holder is tapped.
                subsectionHolder.TouchTap -= HelpSectionSubItemRemovedFromStage;
                subsectionHolder.TouchTap += HelpSectionSubItemRemovedFromStage;
            }
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Taps are ignored while scrollArea animates. On the main list the window closes and
            // the list is rebuilt; inside a subsection the list is shown again.
            if(!scrollArea.IsPlayingAnimation)
            {
                if (CurrentSubsection == -1)
                {
                    ScreenLayoutBaseHandler.Instance.CloseWindow();
                    ShowMainSection();
                }

                else
                    ShowMainSection();
            }
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
        }

        private void MainItem_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (scrollArea.IsPlayingAnimation)
                return;

            // The item index is parsed from the tapped clip's name; for example, "sub4" gives 4.
            var part = int.Parse(((MovieClip)sender).Name.Replace(SubItemPrefix, ""));

            // The close button stays detached while a subsection is open; ShowMainSection
            // reattaches it.
            btnClose.TouchTap -= BtnClose_TouchTap;

            if(SubCategoriesLength[part] > 0)
                ShowSubSection(part);
            else
            {
                var textItem = ((MovieClip)sender).GameObject.GetChildByName<Textfield>("text");
                var colText = scrollArea.GetChildByName<MovieClip>(SubItemPrefix + part).ScaleX - textItem.TextFormat.TextWidth;
                var side = (Stage.StageWidth - colText) / 2f;

                (((MovieClip)sender).GameObject.GetChildByName(SubItemPrefix + part) as MovieClip).Width = Stage.StageWidth;

                for (int i = 0; i < 2; i++)
                {
                    var borderSide = i > 0 ? new Rectangle(colText, 0, side, textItem.TextFormat.TextHeight) : new Rectangle(0, 0, side, textItem.TextFormat.TextHeight);

                    var borderItem = scrollArea.GetChildByName<MovieClip>(SubItemPrefix + part).GameObject.GetChildByName<Bitmap>("border_"+i);
                    borderItem.Position = borderSide;
                }
                
                scrollArea.GetChildByName<MovieClip>(SubItemPrefix + part).GetChildByName("text_arrow").Visibility = Ixtarex.Engine.UI.Flash.Visibility.Hidden;
                scrollArea.GetChildByName<MovieClip>(SubItemPrefix + part).GetChildByName("text_x").Visibility = Ixtarex.Engine.UI.Flash.Visibility.Visible;

                OnResize(null, null);
            }
        }

        /// <summary>
        /// Handles taps on an open subsection's holder; the title holder sub0 does not return to
        /// the list.
        /// </summary>
        private void HelpSectionSubItemRemovedFromStage(object sender, EventArgs e)
        {
            //Ignore first item
            if ((sender as MovieClip).Name != SubItemPrefix + "0")
                ShowMainSection();
        }

        /// <summary>
        /// Reacts to text size changes in the open subsection. It does nothing on the main list or
        /// when no entry matches the sender's name suffix; for example, a sender named text_2 looks
        /// up text_2.
        /// </summary>
        private void HelpSectionSubItemOnSizeChanged(UserInterface.MovieClips.HelpSectionItem sender)
        {
            var index = CurrentSubsection;

            if(index < 0)
                return;

            var subMenu = scrollArea.GetChildByName<MovieClip>(SubItemPrefix + index);

            var text = subMenu.GameObject.GetChildByName<Textfield>("text_1");
            var subText = subMenu.GameObject.GetChildByName<Textfield>("text_" + (sender.Name.Split('_')[1]));

            if (subText == null)
                return;

            // An entry lying below text_1 is moved down by text_1's Y plus 5, and its matching _x
            // field is placed 3 below it.
            if (subText.Y > text.Y)
            {
                subText.Y = subText.Y + text.Y + 5f;
                subMenu.GameObject.GetChildByName<Textfield>("text_" + subText.Name.Split('_')[1] + "_x").Y = subText.Y + 3f;
            }
        }
    }
}
