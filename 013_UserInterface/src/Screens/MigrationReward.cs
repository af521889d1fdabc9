/*
 * Declares a UIMenu screen for a migration reward, built from a list of RewardPoolData and a
 * ShowNewCharacter passed to its constructor. Its public fields hold the text fields, icons,
 * panels, header, logo, character render and claim button. OnAddedToStage and OnRemovedFromStage
 * are the stage lifecycle overrides around its time on screen. Every method carries
 * MethodImplOptions.NoInlining, which stops the JIT from inlining it into its callers.
 */
namespace UserInterface.Screens
{
    using Game;
    using Game.Characters;
    using Game.Characters.Animators;
    using Game.DataTables;
    using Game.Rewards;
    using Game.SocialEvents.ConcreteEvents;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UserInterface.Components;
    using UserInterface.MainMenuCommands;
    using UserInterface.MovieClips;

    public class MigrationReward : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public Textfield textChar;
        public Textfield textGoldAmount;
        public Textfield textPlus;
        public Textfield textAmount_0;
        public Textfield textAmount_1;
        public Textfield textAmount_2;
        public Textfield textAmount_3;
        private Textfield[] textAmountList;
        public MovieClip iconGold;
        public MovieClip icon_0;
        public MovieClip icon_1;
        public MovieClip icon_2;
        public MovieClip icon_3;
        private MovieClip[] iconList;
        public MovieClip panel;
        public MovieClip greenPanel;
        public MovieClips.HeaderOrange header;
        public MovieClips.IPLogo logo;
        public MovieClip renderCharacter;
        public UIButton btnClaim;
        private CharacterAnimationController charAnim;
        /// <summary>
        /// Typed as List&lt;object&gt;, so it can hold display items of any type rather than one
        /// element type.
        /// </summary>
        private List<object> fadeObjects;
        private List<RewardPoolData> rewards;
        /// <summary>
        /// Readonly, so it can be assigned only at its declaration or in a constructor, and the
        /// constructor is the one member here that receives a ShowNewCharacter.
        /// </summary>
        private readonly ShowNewCharacter showNewcharacter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MigrationReward(List<RewardPoolData> rewards, ShowNewCharacter showNewcharacter)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartShowAnimation()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartHideAnimation()
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClaim_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitData()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }
    }
}
