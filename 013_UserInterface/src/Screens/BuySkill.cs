/*
 * A purchase popup that upgrades a character's skill by one tier. The constructor keeps the
 * character and resolves the character manager. When the popup comes on stage, it reads the
 * current skill value and derives the store item for the next tier from the character id. It then
 * fills in the texts, the price and the icon of the tier being bought. The buy handler derives the
 * same store item again and awaits the purchase. On success it raises the skill and records the
 * purchase. The popup closes after every attempt, and currency spending is logged only for a
 * successful purchase.
 */
using Game.Characters;
using Game.DataTables;
using Game.Localization;
using Game.Store;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using Game.Inventories;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Scripts.CharacterSkills;

namespace UserInterface.Screens
{
    using Ixtarex.Aspects;
    using Redirections;
    using UserInterface.Components;
    using UserInterface.MovieClips;
    using Ixtarex.Engine.UI.Controls;

    public class BuySkill : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textName;
        public Textfield textDesc;
        public Textfield textLongDesc;
        public Textfield textInstantly;
        public UIButtonBuy btnBuy;
        public UIButton btnClose;
        public MovieClip iconSkill;
        public TopbarSlotSC topbarSC;

        #region IFastAccess Members

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((TokensToPowerSets)token)
            {
                //@BEGIN_TOKEN_SWITCH@
                case TokensToPowerSets.afu: this.bg = (TemplateBg)value; break;
                case TokensToPowerSets.afv: this.textTitle = (Textfield)value; break;
                case TokensToPowerSets.afw: this.textName = (Textfield)value; break;
                case TokensToPowerSets.afx: this.textDesc = (Textfield)value; break;
                case TokensToPowerSets.afy: this.textLongDesc = (Textfield)value; break;
                case TokensToPowerSets.afz: this.textInstantly = (Textfield)value; break;
                case TokensToPowerSets.aga: this.btnBuy = (UIButtonBuy)value; break;
                case TokensToPowerSets.agb: this.btnClose = (UIButton)value; break;
                case TokensToPowerSets.agc: this.iconSkill = (MovieClip)value; break;
                case TokensToPowerSets.agd: this.topbarSC = (TopbarSlotSC)value; break;
                //@END_TOKEN_SWITCH@
            }
        }
        #endregion
        /// <summary>
        /// May be null. In that case OnAddedToStage sets up only the top bar.
        /// </summary>
        private Character character;
        private CharacterManager characterManager;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public override bool PausesGame
        {
            get { return false; }
        }

        public BuySkill(Character character)
        {
            this.character = character;
            // The character manager is resolved once, at construction.
            characterManager = GetService<ICharacterService>().CharacterManager;
            
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            ChildrenInit();
            StartShowAnimation();

            if (character != null)
            {
                CharacterSkill skillData = TableUtils.GetDataTable<CharacterDataTable>().RetrieveSkillForCharacter(character.Data);
                // skillValue is the current skill level. The item for sale is the next one,
                // skillValue + 1.
                uint skillValue = characterManager.GetSkillValue(character, skillData.SkillID);

                // The store item id is characterId * 10 plus the upgrade count for the next tier.
                // For example, character 7 with an upgrade count of 3 gives item 73.
                var storeItem = StoreItemDatabase.Get().GetStoreItem(character.characterId * 10 +
                                                                     Character.GetUpgradesUntilTier((int) skillValue +
                                                                         1));

                textTitle.SetHTMLText("/UI/Match_3/CharacterScreen/13209");
                // ItemId % 10 takes the last decimal digit, so item 73 selects the localization
                // key with the suffix "_Upgrade_3".
                textName.SetHTML(Localization.Get(character.CharacterName + "_Upgrade_" + storeItem.ItemId % 10)); 
                textDesc.SetHTML(Localization.Get("/UI/Match_3/CharacterScreen/13211"));
                textLongDesc.SetHTML(Localization.Get(skillData.Description));
                textInstantly.SetHTML(Localization.Get("/UI/Match_3/CharacterScreen/13214"));
                btnClose.SetText(Localization.Get("/UI/Match_3/Generic/13064"));

                btnBuy.SetLocTextWithStyle(storeItem.GetCurrencyButtonText(), null);
                btnBuy.SetCurrencyId(storeItem.IsVirtualCurrency ? (int?)storeItem.VirtualCurrencyId : null);
                // The lambda captures character and passes a null sender on to the real handler.
                btnBuy.TouchTap += (sender, args) => BtnBuy_TouchTap(null, args, character);

                // The icon comes from the tier data for skillValue + 1, which is the tier being
                // bought.
                var characterIconData = character.TierData.GetTierData(skillValue + 1);
                var iconRender = characterIconData.iconRender;
                iconSkill.CreateChildFromPool(iconRender);
            }

            topbarSC.topbar_money.SetVisible(false);
        }

        /// <summary>
        /// The store item is derived again from the skill value at the time of the tap, and is not
        /// carried over from OnAddedToStage.
        /// </summary>
        private async void BtnBuy_TouchTap(object sender, TouchEventArgs touchEvent, Character character)
        {
            CharacterSkill skillData = TableUtils.GetDataTable<CharacterDataTable>().RetrieveSkillForCharacter(character.Data);
            uint skillValue = characterManager.GetSkillValue(character, skillData.SkillID);
            var storeItem = StoreItemDatabase.Get().GetStoreItem(character.characterId * 10 +
                                                                 Character.GetUpgradesUntilTier((int) skillValue + 1));

            bool bought = await storeItem.BuyAsync(true, GameConstants.ITEM_BUY_LIMIT_INFINITE);
            if (bought)
            {
                // The skill is raised and saved before the purchase is recorded against the item's
                // ItemId.
                character.IncreaseAndSaveCharacterSkillValue();

                PersistentDataManager.Get<StoreDataManager>(PersistentDataType.StoreData)
                    .ProcessPurchaseForItem(storeItem.ItemId);

                IndicatorsManager.GetIndicatorManager("TopBarIndicators").AddIndicator("Soft Currency", "");
                
                GameGlobals.gGame.GetSoundManager().Play("Coins_Payment");
            }
            
            // The popup closes and the balance is logged whether or not the purchase succeeded.
            Close();
            GameGlobals.gGame.GetAnalytics().LogUserBalance();

            if (bought)
            {
                // Only the first cost entry is logged. A currency id equal to GOLD is logged as
                // GOLD, and any other id is logged as GEM.
                int currency = storeItem.cost[0].currencyId;
                var currencyType = currency != (int) CurrencyType.GOLD ? CurrencyType.GEM : CurrencyType.GOLD;
                var currencySpent = new CurrencySpentArgs(currencyType, (int) storeItem.cost[0].value, "SKILLS",
                    character.CharacterName);
                GA.API<ITracking>().LogGenericEvent(SupportedAnalyticsTypes.CurrencySpent, currencySpent);
            }
        }

        private void StartHideAnimation()
        {
            // This only sets a flag on the character.
            character.overrideAnimationOnFocus = true;
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        private void Close()
        {
            if (ViewStack.Current is BuySkill)
            {
                ViewStack.Pop();
            }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            btnClose.GotoAndPlay("buy_close_idle");
            // The handler removes itself on its first call, so StartHideAnimation runs once for
            // each focus, after the close button's idle animation finishes.
            btnClose.SetMovieClipEventHandler("OnAnimFinished", delegate(object obj)
            {
                btnClose.RemoveMovieClipEventHandler("OnAnimFinished");
                StartHideAnimation();
            });
        }

        /// <summary>
        /// The back key is mapped to btnClose, so pressing back closes the popup.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get { return this.btnClose; }
        }
    }
}
