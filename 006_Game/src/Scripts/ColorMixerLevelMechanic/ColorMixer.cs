/*
 * Runs a colour mixer made of two tanks, a mix, a repainter and three animation handlers.
 * Collected balls arrive through the BallCollectPrioritizer on the same object, which this
 * component fills in during OnCreate; they are fed into the tanks until every part is full. A
 * repaint runs after RepaintDelay. A reset closes the mix, checks IsFull after TanksResetDelay,
 * plays the reset animation and empties the tanks after ResetAnimationDelay. Each delayed call is
 * scheduled on the world's clock and tied to this GameObject.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using JetBrains.Annotations;
using Ixtarex.Engine;
using Ixtarex.Util;
using Manhattan;
using Math = System.Math;
using static Game.Utils.BallColorUtils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/ColorMixer", false)]
    public class ColorMixer : Component, 
                              IBallCollectedHandler,
                              IFastAccess
    {
        #region Attributes

        [NotNull] public Tank TankLeft { internal get; set; }
        [NotNull] public Tank TankRight { internal get; set; }
        [NotNull] public Mix Mix { internal get; set; }
        [NotNull] public Repainter Repainter { internal get; set; }
        [NotNull] public AnimationHandler RepaintAnimationHandler { private get; set; }
        [NotNull] public AnimationHandler BallCollectAnimationHandler { private get; set; }
        [NotNull] public AnimationHandler ResetAnimationHandler { private get; set; }
        [NotNull] public ColorMixerData Data { internal get; set; }

        public Time RepaintDelay { private get; set; }
        public Time TanksResetDelay { private get; set; }
        public Time ResetAnimationDelay { private get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// All four parts must report full. While this holds, collected balls are no longer fed to
        /// the tanks, and it is the condition Reset checks before going on.
        /// </summary>
        public bool IsFull
            => TankLeft.IsFull && TankRight.IsFull && Mix.IsFull && Repainter.IsFull;

        public bool IsRepainting => Repainter.IsRepainting;

        #endregion

        #region Methods

        [Verb]
        public void InitFromData()
        {
            // Copies colours and counts from Data into the tanks, the mix and the repainter, so
            // Data must be set first.
            ColorMixerInitializer.Init(this, Data);
        }

        [Verb]
        public void StartRepaint()
        {
            // Delay repaint until balls positions are animated upwards due to mix opening
            World.TimeManager.Add(RepaintDelay, () => Repaint(), GameObject);
        }

        [Verb]
        public void Repaint()
        {
            // The ball-collect animation starts before the repainter runs, and the repaint
            // animation starts after it.
            BallCollectAnimationHandler.PlayAnimations();

            Repainter.Repaint();
            
            RepaintAnimationHandler.PlayAnimations();
        }

        [Verb]
        public void StartReset()
        {
            // While a repaint runs the call does nothing and is not queued, so StartReset has to
            // be called again once repainting ends.
            if(IsRepainting)
            { /* wait for repaint to finish */ }
            else
            {
                Mix.Close();

                // Delay any action to allow for repainter and mix to react
                // Repainter needs time to update and successfully open
                // Mix needs time to close
                World.TimeManager.Add(TanksResetDelay, () => Reset(), GameObject);
            }
        }

        [Verb]
        public void Reset()
        {
            // If the mixer is not full when the timer fires, nothing happens: there is no
            // animation and the tanks keep their balls.
            if (IsFull)
            {
                ResetAnimationHandler.PlayAnimations();

                // Delay any action to allow for reset animation to be correctly shown
                World.TimeManager.Add(ResetAnimationDelay, () => GroupReset(), GameObject);
            }
        }

        /// <summary>
        /// Empties both tanks once the reset animation has been shown.
        /// </summary>
        private void GroupReset()
        {
            // Only the two tanks are reset here; the mix was closed in StartReset, and the
            // repainter is left as it is.
            TankLeft.Reset();
            TankRight.Reset();
        }

        [Verb]
        public void FillTankLeft()
        {
            TankLeft.Fill();
        }

        [Verb]
        public void FillTankRight()
        {
            TankRight.Fill();
        }

        public void OnBallCollected(BallColor ballColor)
        {
            if (!IsFull)
            {
                // The same colour is offered to both tanks, left first.
                TankLeft.TryFillBall(ballColor);
                TankRight.TryFillBall(ballColor);
            }
        }

        protected override void OnCreate()
        {
            // Needs a BallCollectPrioritizer on the same object. BallCollectAnimationHandler is
            // listed first, so it hears of each collected ball before this mixer does.
            GameObject.GetComponent<BallCollectPrioritizer>().PrioritizedHandlers = new List<Component>
            {
                BallCollectAnimationHandler,
                this,
            };
        }

        #endregion
    }
}
