/*
 * Teaches the character skill on the LevelIntro character selector. It waits for a character to
 * become current, hides the next and back buttons, and taps on that character's clip. It then
 * waits for the skill to be activated and for charging to finish. When charging ends,
 * MaxSkillCharge takes the constructor flag and the start skill is activated. Finished clears the
 * skill callbacks and flags the character's clip as done. LevelIntro and CharacterSelector are
 * looked up from the menu manager on every access.
 */
using Game.Scripts.Events;
using UserInterface.Screens;
using Game.Characters;

namespace UserInterface.Tutorials
{
	public class SkillTypeTutorial : TutorialBase<SkillTypeTutorial.Step>
	{
		public enum Step
		{
			ShowSkillIcon,
			TapOnCharacter,
			AwaitStart,
            ChargeSkill,
			Finished
		}

		/// <summary>
		/// Copied into CharacterSelector.MaxSkillCharge when ChargeSkill ends. StartStep for
		/// Finished sets it back to false.
		/// </summary>
		private bool chargeSkillToMax;

		public override string ID
		{
			get { return "SkillTypeTutorial"; }
		}

		private LevelIntro LevelIntro
		{
			get { return MenuManager.Instance.GetMenuOfType<LevelIntro>(); }
		}

		private CharacterSelector CharacterSelector
		{
			get { return LevelIntro.characterSelector; }
		}

		public SkillTypeTutorial(bool chargeSkillToMax)
		{
			this.chargeSkillToMax = chargeSkillToMax;
		}

		protected override void OnStart()
		{
		}

		protected override void OnStop()
		{
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.ShowSkillIcon:
					// The handler is attached without a later removal, so each change of the
					// current character calls Advance.
					CharacterSelector.onCurrentCharacter += c => Advance();
					break;

				case Step.TapOnCharacter:
                    Root.GetChildByName("btnNextBtn").Visible = false;
                    Root.GetChildByName("btnBackBtn").Visible = false;

                    // The tap callback waits half a second before advancing. Pressing the skill
                    // start button advances at once.
                    ShowTapOnGameObject(CharacterSelector.GetMCForCharacter(CharacterSelector.CurrentCharacterIndex).gameObject, delegate
                    {
                        Root.WaitFor(0.5f, delegate { Advance(); });
                    });

					LevelIntro.onCharacterSkillStartPressed += delegate { Advance(); };
					break;

				case Step.AwaitStart:
                    CharacterSelector.startSkill.OnSkillBBActivated += delegate {
                                                                                    Advance();
                                                                 };
                    break;

                case Step.ChargeSkill:
                    CharacterSelector.startSkill.chargeObject.onSkillChargingFinished += delegate {
                        TutorialManager.Instance.Comment("chargeFinished");

                        Advance();
                     };
                    break;

                case Step.Finished:
                    // Assigning null drops every handler on these callbacks, not only the
                    // tutorial's own.
                    CharacterSelector.startSkill.chargeObject.onSkill = null;
                    CharacterSelector.startSkill.OnSkillBBActivated = null;
                    CharacterSelector.startSkill.onSkillExhausted = null;
                    CharacterSelector.MaxSkillCharge = false;
                    break;
            }
		}
		protected override void EndStep(Step step)
		{
			switch (step)
			{
				case Step.TapOnCharacter:
					LevelIntro.RemoveAllEventListenersForType("onCharacterSkillStartPressed");
					CharacterSelector.btnPreviousCharacter.RemoveAllEventListenersForType("onPressed");
					CharacterSelector.btnNextCharacter.RemoveAllEventListenersForType("onPressed");
					HideArrow();
					break;
                case Step.ChargeSkill:
                    CharacterSelector.MaxSkillCharge = chargeSkillToMax;
                    CharacterSelector.startSkill.Activate();
                    break;
                case Step.Finished:
                   // The clip is looked up by the current character's class and marked as having
                   // finished the tutorial.
                   var characterMc = CharacterSelector.GetCharacterMCForCharacter(CharacterSelector.currentCharacter.CharacterClass);
				   characterMc.TutorialFinished = true;
				   break;
			}
		}
	}
}
