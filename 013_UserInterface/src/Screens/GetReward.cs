/*
 * Shows a quantified reward with its name, description, animated amount and icon. OnAddedToStage
 * prepares the backgrounds and waits for the amount's localization asset. It then plays the reward
 * sounds, waits briefly and schedules a callback that raises OnShown and runs UpdateByReward,
 * attaching the claim handler last. UpdateByReward is virtual and fills the texts; from its second
 * call on it also hides the reward background and render and starts the reward's show animation.
 * Claiming hides that animation, runs the out transition and calls the base CloseAndShowPopup.
 */
namespace UserInterface.Screens
{
    using System;
    using System.Threading.Tasks;

    using Ixtarex.Aspects;

    using Buttons;

    using Components;

    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Text;

    using Game.DataTables;
    using Game.Rewards;

    using MovieClips;



    public class GetReward : RewardScreen, IFastAccess
    {
        public TemplateBg bg;
        public TemplateBg bgReward;
        public Textfield textTitle;
        public Textfield textYourReward;
        public Textfield textRewardName;
        public Textfield textRewardDesc;
        public TextGetRewardAmount textAmount;
        public MovieClip iconGold;
        public Textfield textGoldAmount;
        public UIButton btnClaim;
        public MovieClip render;

        /// <summary>
        /// Raised inside the scheduled callback just before UpdateByReward, after the 0.2 second
        /// wait.
        /// </summary>
        public event Action OnShown;

        protected readonly QuantifiedReward reward;

        private readonly string titleId;
        private readonly string descriptionId;

        /// <summary>
        /// False on the first UpdateByReward call and true afterwards, so the hide-and-animate step
        /// is skipped the first time.
        /// </summary>
        private bool animatedReward;

        private const string bgTemplateName = "Templates/BGRadial/BgReward.tx";

        public GetReward(QuantifiedReward reward, string titleId = "", string descriptionId = "") 
        {
            this.reward = reward;
            this.titleId = titleId;
            this.descriptionId = descriptionId;
        }

        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            bg.SetScale(1, 1);
            bgReward.Load(bgTemplateName);
            // The reward background starts at zero scale; only UpdateByReward sets it to full
            // scale, and only when animatedReward is already true.
            bgReward.SetScale(0f, 0f);
            bgReward.ZIndex = 1001;

            textYourReward.Text = Localization.Get("UI_REWARD_TITLE_LABEL");

            // Waits until the localization asset keyed by the amount string is loaded; a null
            // reward skips this wait.
            if (reward!=null)
                await Game.Services.Localization.LocalizationService.Instance.LoadAssetAndWait(reward.AmountNoAlpha.ToString());

            if(Audio.Instance.IsAlreadyPlaying(0))
                Audio.Instance.StopSound(0); // stop previous
            Audio.Instance.PlaySFX(Audio.RTPCID_VO_GENERAL);
            Audio.Instance.PlayStinger(Audio.eStinger.STING_OBTENCION);
            
            await Task.Delay(TimeSpan.FromSeconds(0.2f));

            Timeline.Callback(() => 
            {
                OnShown?.Invoke();
                UpdateByReward();
            }, 0.05f);
            
            // Attached only after the awaits, so taps during setup do nothing.
            btnClaim.TouchTap += GetReward_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            btnClaim.TouchTap -= GetReward_TouchTap;
        }

        protected virtual void UpdateByReward()
        {
            textTitle.Text = string.IsNullOrEmpty(titleId) ? Localization.Get("UI_REWARD_TITLE") : Localization.Get(titleId);

            textRewardName.Text = reward.Name;
            // A character reward uses the character's own translated description; every other
            // reward uses the descriptionId key.
            textRewardDesc.Text = (reward is CharacterReward cReward) ? cReward.CharacterData.Description.TranslatedString : Localization.Get(descriptionId);

            textAmount.Animation(QuantifiedReward.AmountText(reward.Amount, 0.5f));
            // Animation events from the value child's animator drive the reward's counting sound:
            // SFX_START plays it and SFX_STOP stops it.
            textAmount.GameObject.GetChildByName("valor").GameObject.GetComponent<Components.Animator>().AnimationEventTriggered += (object a, Ixtarex.Engine.AnimatorEventArgs args) => 
            {
                switch (args.StringParameter)
                {
                    case "SFX_START":
                        Audio.Instance.PlaySFX(reward.AmountAudioId);
                        break;

                    case "SFX_STOP":
                        Audio.Instance.StopSFX(reward.AmountAudioId);
                        break;
                }
            };
            
            iconGold.Load(reward.IconPath);

            Ixtarex.VSS.Console.PrintWarning(reward.IconPath);

            // The same amount feeds both the animated counter, with a 0.5 argument, and this
            // static cost text.
            textGoldAmount.Text = QuantifiedReward.AmountCost(reward.Amount);

            if (animatedReward)
            {
                bgReward.SetScale(1f, 1f);
                bgReward.Visibility = Visibility.Hidden;
                render.Visibility = Visibility.Hidden;

                reward.OnGetRewardAnimationShow();
            }

            animatedReward = true;
        }

        /// <summary>
        /// Order matters: the reward animation is hidden first, then the 0.2 s out transition
        /// starts, then the screen closes and the base shows its popup.
        /// </summary>
        private void GetReward_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            reward.OnGetRewardAnimationHide();
            Transition.Do(OutMenus(), .2f);
            CloseAndShowPopup();
        }

        public override InteractiveObject BackKeyHandler => btnClaim;
    }
}
