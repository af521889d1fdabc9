/*
 * Builds a language picker from the children of panel. Each time the screen is added to the stage,
 * InitButtons collects the suffix of every UIButton named "btnLanguage_…" into languageCodes and
 * hooks Flag_TouchTap to that button. A flag tap strips the same prefix from the sender's name,
 * keeps the result in languageCode and passes it to SetLanguage on the GameLocalizationComponent
 * that Find.First returns. The close button's tap handler is hooked on adding to the stage and
 * unhooked on removal, both behind a null check, and the tap calls KillMySelf.
 */
#pragma warning disable 109

namespace UserInterface.Screens
{
#line 3080 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Game.Components;

#line 3081 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Game.Components.CampaignMap;

#line 3082 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Game.Online;

#line 3083 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3084 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Ixtarex.Engine;

#line 3085 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Ixtarex.Engine.UI.Animation;

#line 3086 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Ixtarex.Engine.UI.Controls;

#line 3087 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Ixtarex.Engine.UI.Flash.Display;

#line 3088 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Ixtarex.Engine.UI.Flash.Text;

#line 3089 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3090 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3091 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using System;

#line 3092 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3093 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using UserInterface.Components;

#line 3094 "..\..\..\stage_base\screens\LanguageSelector.fla"
    using Screens;

#line 3095 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3096 "..\..\..\stage_base\screens\LanguageSelector.fla"

#line 3383 "UI Code/LanguageSelector.as"
    using Ixtarex.Aspects;

#line 3384 "UI Code/LanguageSelector.as"
    using System.Runtime.CompilerServices;

#line 3385 "UI Code/LanguageSelector.as"
    using System.Collections.Generic;

    public class LanguageSelector : UIMenu, IFastAccess
    {
        public UIButton btnClose;
        public UserInterface.Components.TemplateBg bg;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip panel;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip indicator;
        /// <summary>
        /// Holds the code from the most recent flag tap; it stays null until the first tap.
        /// </summary>
        private string languageCode;
        /// <summary>
        /// Replaced as a whole each time InitButtons runs; it is an empty array when panel is null
        /// or has no matching button.
        /// </summary>
        private string[] languageCodes;
        private string[] DLCFontLanguageCodes;
        private TweenCancellationToken languageSelectionTweenCancellationToken;
        /// <summary>
        /// Both InitButtons and Flag_TouchTap cut off this prefix by its length of 12 characters,
        /// so changing it changes which button names count as flags.
        /// </summary>
        private const string buttonPrefix = "btnLanguage_";
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public override InteractiveObject BackKeyHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            // Calls the base handler before this screen wires its own buttons.
            base.OnAddedToStage(sender, e);
            // Runs on every add to the stage, so languageCodes is rebuilt from the panel's current
            // children each time.
            InitButtons();
            // The guard keeps += from throwing a NullReferenceException when no close button is
            // assigned.
            if (btnClose != null)
                btnClose.TouchTap += BtnClose_TouchTap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            // Removes the same handler added in OnAddedToStage, behind the same null guard.
            if (btnClose != null)
                btnClose.TouchTap -= BtnClose_TouchTap;
        }

#line 3475 "UI Code/LanguageSelector.as"
        /// <summary>
        /// Overrides UIMenu's focus-in hook, which receives ViewsStackActionArgs&lt;Menu&gt;.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitButtons()
#line 3492 "UI Code/LanguageSelector.as"
        {
            // Each flag of the panel is a button named after the language it sets.
            var codes = new List<string>();
            // The null check sits in the loop condition, so a missing panel runs zero iterations
            // and still reaches the array assignment.
            for (int i = 0; panel != null && i < panel.numChildren; ++i)
            {
                // Skips children that are not UIButtons, buttons without a name and buttons with
                // any other name; the null check comes first because StartsWith would throw on a
                // null Name.
                if (panel.getChildAt(i) is UIButton flag && flag.Name != null && flag.Name.StartsWith(buttonPrefix))
                {
                    // For example, "btnLanguage_de" gives Substring(12), which is "de". Two
                    // buttons with the same name add the same code twice.
                    codes.Add(flag.Name.Substring(buttonPrefix.Length));
                    flag.TouchTap += Flag_TouchTap;
                }
            }
            // The array is a snapshot and does not follow later changes to the panel.
            languageCodes = codes.ToArray();
        }

#line 3513 "UI Code/LanguageSelector.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDLCStatus()
        {
        }

#line 3525 "UI Code/LanguageSelector.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void BtnClose_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Closing is handed to KillMySelf; the tap arguments are not used.
            KillMySelf();
        }

#line 3531 "UI Code/LanguageSelector.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void Flag_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // The cast and Substring rely on the sender being a flag hooked in InitButtons, whose
            // name already passed the prefix check; a sender that is not a DisplayObject would
            // throw InvalidCastException.
            languageCode = ((DisplayObject)sender).Name.Substring(buttonPrefix.Length);
            // Because of the property below, the localization component is looked up again on
            // every tap.
            Localization.SetLanguage(languageCode);
        }

        /// <summary>
        /// Inside this class the simple name Localization resolves to this property.
        /// </summary>
        private GameLocalizationComponent Localization
        {
#line 3426 "UI Code/LanguageSelector.as"
            // Calls Find.First on every read with no caching, so each read returns whatever the
            // lookup finds at that moment.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Find.First<GameLocalizationComponent>();
        }

        /// <summary>
        /// Public constructor, so the screen can be created directly with new.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LanguageSelector()
        {
        }

        /// <summary>
        /// Reachable only through an IFastAccess reference, because it is implemented explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
