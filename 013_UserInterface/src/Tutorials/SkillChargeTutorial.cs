/*
 * Runs an in-level tutorial for the skill charge button and the skill it unlocks. OnStart gets the
 * SkillChargeHelper asynchronously and grants one charge. It also hooks the HUD button so that
 * pressing it removes the tutorial's inventory items, saves the current charge count and zeroes
 * it. The steps then tap the charge button, wait for the HUD container to be destroyed and for the
 * skill-use mask to fill, tap the skill button and hand over to free play. Ending FreePlay
 * restores the charge count from the saved value plus any tutorial items and replaces the button's
 * press handler.
 */
using System;
using Game;
using Game.Inventories;
using Game.Scripts.Events;
using UserInterface.MovieClips;
using UserInterface.Screens;
using Container = Ixtarex.Engine.UI.Flash.Display.Container;
using Screens = UserInterface.Screens;

namespace UserInterface.Tutorials
{
    public class SkillChargeTutorial : TutorialBase<SkillChargeTutorial.Step>
    {
        public enum Step
        {
            WaitForStart,
            ShowTapOnSkillCharge,
            WaitForSkillChargeUse,
            WaitForSkillUse,
            ShowTapOnSkillUse,
            WaitForSkillToBeOver,
            FreePlay,
            LevelEndSequence,
            Finished
        }

        public override string ID
        {
            get { return "SkillChargeTutorial"; }
        }

        private IngameHUDSkillChargeButton btnSkillCharge;

        /// <summary>
        /// Looked up once by path and cached, so later reads reuse the first match.
        /// </summary>
        private IngameHUDSkillChargeButton BtnSkillCharge
        {
            get { return btnSkillCharge ?? (btnSkillCharge = Stage.GetChildByName<IngameHUDSkillChargeButton>("ingameHUD_mc.btnSkillCharge")); }
        }

        private Inventory inventory;

        /// <summary>
        /// Created on first access and shared by every inventory query in this class.
        /// </summary>
        private Inventory Inventory
        {
            get { return inventory ?? (inventory = new Inventory()); }
        }
        
        private Screens.SkillChargeHelper skillChargeHelper;
        private Screens.IngameHUD ingameHUD;

        /// <summary>
        /// Written when the charge button is pressed and read when FreePlay ends.
        /// </summary>
        private int initialSkillChargeCount = 0;
        /// <summary>
        /// Set by OnBtnSkillEnabled and cleared by OnSkillChargeActivated. The skill-use check
        /// advances only while it is true.
        /// </summary>
        private bool shouldUseSkill;
        public SkillChargeTutorial()
        {
            
        }

        protected override void OnStart()
        {
            Screens.SkillChargeHelper.Get().ContinueWith(result =>
            {
                // With no helper, nothing is hooked, and skillChargeHelper stays null for the
                // restore at the end of FreePlay.
                if (result == null) return;

                skillChargeHelper = result;
                result.AddSkillCharges(1);

                var ingameHUDInstance = IngameHUD.Instance;
                ingameHUD = ingameHUDInstance;

                ingameHUDInstance.btnSkillCharge.onPressed += (b) =>
                {
                    var charge = Inventory.getTotalItemsInventoryByKey("Player", "jvp_tutorial_skillcharge");
                    if (charge > 0)
                    {
                        // Removes all 'jvp_tutorial_skillcharge' items held by "Player", deleting
                        // as many as are counted.
                        Inventory.deleteItemFromInventory("Player", "jvp_tutorial_skillcharge", charge);
                    }

                    // The current count is kept before zeroing. For example, 3 stored here plus 2
                    // tutorial items counted when FreePlay ends gives back 5 charges.
                    initialSkillChargeCount = result.SkillCharges;
                    result.SkillCharges = 0;
                    ingameHUDInstance.btnSkillCharge.enableUse(result.SkillCharges > 0, false);
                    ingameHUDInstance.skillChargeMask.TutorialSetProgress(0f);
                    // Older onReachedZero listeners are removed first, so only the one added next
                    // remains.
                    ingameHUDInstance.skillChargeMask.RemoveAllEventListenersForType("onReachedZero");
                    ingameHUDInstance.skillChargeMask.onReachedZero += () => OnSkillOverTotally();

                };
            });
        }

        protected override void OnStop()
        {
            
        }

         
        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.ShowTapOnSkillCharge:
                    {
                        BtnSkillCharge.enableUse(true);
                        ShowTapOnMovieClip(BtnSkillCharge, delegate { Advance(); }, "Hand Tap");
                        int maxAmount = Inventory.getTotalItemsInventoryByKey("Player", "skillchargetank");
                        // The label shows the total number of "Player" items, not only
                        // skill-charge tanks.
                        BtnSkillCharge.Label = Inventory.getTotalItemsInventory("Player").ToString();
                        // With no 'skillchargetank' items, the button shrinks to 0.6 width and its
                        // collider is turned off.
                        BtnSkillCharge.ScaleX = maxAmount > 0 ? 1 : 0.6f;
                        BtnSkillCharge.Collider.SetActive(maxAmount > 0);

                        // The press handler is attached 0.1 seconds after the hand is shown.
                        Invoke(() =>
                        {
                            IngameHUD.Instance.btnSkillCharge.onPressed += (s) => Advance();
                        }, 0.1f);
                        break;
                    }

                case Step.WaitForSkillChargeUse:
                    {
                        // Drops the HUD's onRemovedFromStage listeners before waiting for the
                        // "ingameHUD_mc" container to be destroyed.
                        IngameHUD.Instance.RemoveAllEventListenersForType("onRemovedFromStage");
                        Stage.GetChildByName<Container>("ingameHUD_mc").waitForDestruction(delegate { Advance(); }, false);
                        IngameHUD.Instance.btnSkillCharge.enableUse(true);
                    }
                    break;

                case Step.WaitForSkillUse:
                    {
                        IngameHUD.Instance.skillChargeMask.TutorialSetProgress(1f);
                        // Advance comes from the mask reaching one, or from the check below when
                        // shouldUseSkill is set and no HUD tutorial is informed.
                        IngameHUD.Instance.skillUseMask.onReachedOne += () => Advance();
                        ShowArrowAndWaitForSkillUseIngameHUDRemovedFromStage(null, null);
                       
                    }
                    break;

                case Step.ShowTapOnSkillUse:
                    {
                        // The speed is dropped to 0.1 and then tweened from that value back to the
                        // saved one.
                        var previousSpeed = IngameHUD.Instance.skillUseMask.actualSpeed;
                        IngameHUD.Instance.skillUseMask.actualSpeed = 0.1f;
                        ShowTapOnMovieClip(IngameHUD.Instance.skillUse, delegate { Advance(); }, "Hand Tap", 65);
                        Root.TweenNumber(IngameHUD.Instance.skillUseMask.actualSpeed, previousSpeed, 0.1f, delegate(float progress)
                        {
                            IngameHUD.Instance.skillUseMask.actualSpeed = progress;
                        },delegate { });
                        IngameHUD.Instance.skillUse.onPressed += (s) => OnSkillChargeActivated();
                    }
                    break;

                case Step.WaitForSkillToBeOver:
                    break;

                case Step.FreePlay:
                    Invoke(() => {
                        PermanentlyHideHand();
                        HideMessages();
                    }, 0.1f);
                    break;
            }
        }

        private void OnSkillOverTotally()
        {
            // canIAdvance comes from the base class. If it is false, reaching zero is ignored.
            if (canIAdvance)
            {
                Advance();
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.ShowTapOnSkillCharge:
                    PermanentlyHideHand();
                    // A second press handler is attached, so a later press of the charge button
                    // advances again.
                    BtnSkillCharge.onPressed += (s) => Advance();
                    break;

                case Step.WaitForSkillChargeUse:
                    HideDim();
                    break;

                case Step.ShowTapOnSkillUse:
                    PermanentlyHideHand();
                    IngameHUD.Instance.skillUse.RemoveAllEventListenersForType("onPressed");
                    break;

                case Step.LevelEndSequence:
                    PermanentlyHideHand();
                    break;

                case Step.FreePlay:
                    PermanentlyHideHand();
                    IngameHUD.Instance.btnSkillCharge.onPressed -= (b) => OnBtnSkillEnabled();
                    ingameHUD.OnSkillChargeDeactivated -= OnSkillChargeDeactivated;
                    // Plain assignment replaces every handler on onPressed, including the one
                    // added in OnStart. After this, a press only deactivates abilities and
                    // re-enables the button if tanks remain.
                    IngameHUD.Instance.btnSkillCharge.onPressed = delegate (Ixtarex.Engine.UI.Controls.IUIButton man)
                    {
                        DeActivateAbilities();
                        IngameHUD.Instance.btnSkillCharge.actualDelay = 0.2f;
                        IngameHUD.Instance.skillChargeMask.SetProgress(0f);
                        int chargeCount = Inventory.getTotalItemsInventoryByKey("Player", "skillchargetank");
                        IngameHUD.Instance.btnSkillCharge.enableUse(chargeCount > 0, false);
                    };
                    // The tutorial item is moved to selected and then to good before its count is
                    // read.
                    Inventory.updateItemState("Player", "jvp_tutorial_skillcharge", Inventory.State.INSTANCE_SELECTED, "Tutorial");
                    Inventory.updateItemState("Player", "jvp_tutorial_skillcharge", Inventory.State.INSTANCE_GOOD, "Tutorial");
                    var extraSkillCharges = Inventory.getTotalItemsInventoryByKey("Player", "jvp_tutorial_skillcharge");
                    skillChargeHelper.SkillCharges = initialSkillChargeCount + extraSkillCharges;
                    ingameHUD.OnSkillChargeActivated -= OnSkillChargeActivated;
                    ingameHUD.OnMovesPurchased -= OnMovesPurchased;

                    break;
                case Step.Finished:
                    TutorialManager.Instance.SetTutorialWasPassed<SkillChargeTutorial>();
                    break;
            }
        }

        private void ShowArrowAndWaitForSkillUseIngameHUDRemovedFromStage(object sender, EventArgs e)
        {
            // A call with null args skips the sender test. Event calls need a Container sender
            // named "ingameHUD_mc".
            if (shouldUseSkill && (CurrentStep == Step.WaitForSkillUse) && (e == null || ((Container)sender).name == "ingameHUD_mc"))
            {
                Root.DispatchEventInvokeLater(new GameEventArgs("TutorialSkillUseShouldBeHighlighted"));
                // The highlight event is always dispatched. Advance happens only when the HUD
                // tutorial has not been told to show the skill-use button.
                if (!TutorialManager.IsHudTutorialInformedToShowSkillUseButton)
                    Advance();
            }
        }

        private void OnMovesPurchased()
        {
            ShowArrowAndWaitForSkillUseIngameHUDRemovedFromStage(null, null);
        }

        private void OnSkillChargeActivated()
        {
            shouldUseSkill = false;
            // Advances 0.1 seconds after the skill is activated.
            Invoke(() => Advance(), 0.1F);
        }

        private void OnBtnSkillEnabled()
        {
            shouldUseSkill = true;
            InvokeAdvanceOnNextTick();
        }

        private void OnSkillChargeDeactivated()
        {
            // Defers the reset of abilities, mask and button state. The button stays usable only
            // while 'skillchargetank' items remain.
            Invoke(() =>
            {
                DeActivateAbilities();
                ingameHUD.skillChargeMask.SetProgress(0f);
                var count = Inventory.getTotalItemsInventoryByKey("Player", "skillchargetank");
                IngameHUD.Instance.btnSkillCharge.enableUse(count > 0, false);

            });
        }
    }
}
