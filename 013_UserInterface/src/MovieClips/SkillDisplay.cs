/*
 * Holds the HUD pieces for one character's skill: an add button, a SkillBar, the skill button, and
 * front and back render clips. It also keeps per-character state, namely a Character, game logic,
 * an input block scope, an idle charge effect object and a tween token for hiding the skill-ready
 * tooltip. It raises OnBtnSkillEnabled and OnSkillGathered for listeners. Init receives a
 * Character, and handlers cover taps on the skill and add buttons, level ending, skill charge
 * animator events, skill property changes and removal from stage.
 */
using Game.Characters;
using Game.Characters.Animators;
using Game.Components;
using Game.Scripts;
using Game.Scripts.CharacterSkills;

using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;

using System;

using UserInterface.Components;
using UserInterface.MovieClips;

using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;

namespace UserInterface.MovieClips
{
	public class SkillDisplay : Control
	{
		#region Public Events
		public event Action OnBtnSkillEnabled;

		public event Action OnSkillGathered;
		#endregion

		#region Fields
		private const float SkillRandomEffectDelay = 10000f;
		public UIButton btnAdd;
		public SkillBar skillBar;
		public IngameHUDSkillButton btnSkill;
		public MovieClip renderFront;
		public MovieClip renderBack;
		private Character character;
		private long skillBarButtonPressedAt;
		private InputBlockScope inputBlock;
		private GameObject skillChargeIdleEffect;
		private TweenCancellationToken skillReadyTooltipHideCancellationToken;

		/// <summary>
		/// A single empty filter array shared by every instance, so no new array is needed to
		/// express "no filters".
		/// </summary>
		private static Filter[] noFilters = new Filter[] { };
		private GameLogic gamelogic;
		#endregion

		#region Public Initializers
		public SkillDisplay()
		{
		}

		/// <summary>
		/// Receives the character whose skill this display shows.
		/// </summary>
		public void Init(Character character)
		{
		}

		public void ResetPosition()
		{
		}

		private void CharacterAnimationController_OnPrepareSkillEvent()
		{
		}

		private void BtnSkill_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		public void SetVisible(bool isVisible)
		{
		}

		public void FadeIn()
		{
		}

		private void BtnAdd_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		private void SkillDisplay_RemovedFromStage(object sender, EventArgs e)
		{
		}
		#endregion

		#region Private Methods
		private void OnLevelEnding(Game.LevelEnd.LevelEndSequence obj)
		{
		}

		private void DelayedSkillActivation(object sender, EventArgs e)
		{
		}

		private void PrepareCharacterSkill(Character character)
		{
		}

		private void RefreshSkillButton(CharacterSkill skill)
		{
		}

		/// <summary>
		/// Uses the event-handler signature, sitting beside the parameterless overload below.
		/// </summary>
		private void ShowSkillGathered(object sender, EventArgs e)
		{
		}

		private void ShowSkillGathered()
		{
		}

		private void SkillChargeStart_EventHandlers(object sender, Ixtarex.Engine.AnimatorEventArgs e)
		{
		}

		/// <summary>
		/// Takes one object parameter, matching the System.Threading.TimerCallback shape.
		/// </summary>
		private void SkillChargeIdleRandomEffect(object p)
		{
		}

		private void PlayRandomEffect()
		{
		}

		private void BtnSkill_EnterFrame(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Its parameters identify which component changed and the name of the changed property.
		/// </summary>
		private void Skill_PropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
		{

		}
		#endregion
	}
}
