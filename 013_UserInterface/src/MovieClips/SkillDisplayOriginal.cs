/*
 * A control that shows one character's skill: it holds the skill icon, an add button, a
 * SkillBarOriginal, an IngameSkillReady bubble and an IngameHUDSkillButtonOriginal skill button,
 * and it raises OnBtnSkillEnabled and OnSkillGathered to outside listeners. Init takes a
 * Character, and private handlers with event-handler signatures take touch taps, bar value
 * changes, enter-frame ticks, removal from stage, level ending and skill property changes.
 * Instance fields for the character, game logic, input block and last press time are state that
 * all these members can share.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Game.Characters;
using Game.Characters.Animators;
using Game.Components;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.CharacterSkills;
using Game.Tracking;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class SkillDisplayOriginal : Control, IFastAccess
    {
        public MovieClip icon;

        public UIButton btnAdd;

        public SkillBarOriginal skillBar;

        public IngameSkillReady bubble;

        public IngameHUDSkillButtonOriginal btnSkill;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        private Character character;

        private long skillBarButtonPressedAt;

        private InputBlockScope inputBlock;

        private GameLogic gamelogic;

        /// <summary>
        /// These are parameterless Action events, so raising one while it has no subscribers needs
        /// a null check or ?.Invoke to avoid a NullReferenceException.
        /// </summary>
        public event Action OnBtnSkillEnabled;

        public event Action OnSkillGathered;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SkillDisplayOriginal()
        {
        }

        /// <summary>
        /// Of the methods, only Init, SetVisible and FadeIn are public; the handlers below are
        /// private and can be reached from outside only through delegates subscribed to events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(Character character)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPosition()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CharacterAnimationController_OnPrepareSkillEvent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSkill_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVisible(bool isVisible)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FadeIn()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SkillBar_ValueChange(object sender, ValueChangeEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnAdd_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SkillDisplay_RemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelEnding(LevelEndSequence obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelayedSkillActivation(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareCharacterSkill(Character character)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshSkillButton(CharacterSkill skill)
        {
        }

        /// <summary>
        /// There are two ShowSkillGathered overloads: the (object, EventArgs) one fits an
        /// event-handler delegate, and the parameterless one can be called directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSkillGathered(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSkillGathered()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSkill_EnterFrame(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// It takes an engine Component sender and a property name string, so it matches a
        /// property-change notification rather than the standard EventHandler shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Skill_PropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
