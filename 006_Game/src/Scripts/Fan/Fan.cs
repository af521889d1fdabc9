/*
 * Counts hits on a fan and cycles its animation. Each hit from Hit(ClusterProviderType) turns the
 * fan and its conveyor belt object on, and every TurnOnHitCount-th hit moves the AnimationPlayer
 * to its next clip. State lives in three fields that all the methods share: the on flag, the hit
 * counter and the move counter. The debug verbs also overwrite these fields directly.
 * ConveyorBeltGameObject and AnimationPlayer must be assigned before any hit or turn-on/off call,
 * because those paths use them without checks. FastAccess writes are routed through a static token
 * map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Fan
{
    /// <summary>
    /// The class is responsible for rotating the fans, but also manages their current state.
    /// </summary>
    public class Fan : Component, IHittable, IFastAccess
    {
        /// <summary>
        /// How many hits are needed for the Fan to turn on.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int hitsNeededForMove;

        /// <summary>
        /// How many moves does the Fan stay enabled (on) before starting to decrease its activiy
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int movesNeededForInactivity;

        /// <summary>
        /// The ConveyorBelt that is controlled by this Fan
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GameObject conveyorBelt;

        /// <summary>
        /// This handle the switching of the animations on the gameobject.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AnimationPlayer animationPlayer;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isTurnedOn;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentHitCount;

        /// <summary>
        /// Set to -1 on a hit or turn-on, to -2 on turn-off, and to 0 by DecreaseActivity or
        /// ResetCounters; only StartDecreaseActivity increments it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentMoveCount;

        private readonly PlayerMoveObserver playerMoveObserver;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [Category("Config Parameters")]
        public int TurnOnHitCount
        {
            set
            {
                hitsNeededForMove = value;
            }
        }

        [Category("Config Parameters")]
        public int TurnOffMoveCount
        {
            set
            {
                movesNeededForInactivity = value;
            }
        }

        [Category("Config Parameters")]
        public GameObject ConveyorBeltGameObject
        {
            set
            {
                conveyorBelt = value;
            }
        }

        [Category("Config Parameters")]
        public AnimationPlayer AnimationPlayer
        {
            set
            {
                animationPlayer = value;
            }
        }

        [Category("Debug Parameters")]
        [Browsable(true)]
        public bool IsTurnedOn
        {
            set
            {
                isTurnedOn = value;
            }
        }

        [Category("Debug Parameters")]
        [Browsable(true)]
        public int CurrentHitCount
        {
            set
            {
                currentHitCount = value;
            }
        }

        [Category("Debug Parameters")]
        [Browsable(true)]
        public int CurrentMoveCount
        {
            set
            {
                currentMoveCount = value;
            }
        }

        private Level Level
        {
            get;
        }

        private Validator Validator
        {
            get;
        }

        protected override void OnCreate()
        {
            // Both counters start at 1, so the first cycle needs the same TurnOnHitCount hits as
            // every later cycle.
            CurrentHitCount = 1;
            CurrentMoveCount = 1;
        }

        public override void OnActivate()
        {
        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

        public void Hit(ClusterProviderType clusterProviderType)
        {
            // Every hit turns the fan on and activates the conveyor belt, even a hit that does not
            // reach the animation threshold.
            SetTurnedOnEnabled(true);
            CurrentMoveCount = -1;

            // Example with TurnOnHitCount 3: hits one and two move the counter 1→2→3 and return;
            // hit three sees 3, resets the counter to 1 and plays the next clip. With a count
            // below 1 the counter never matches, so no clip plays.
            if (currentHitCount == hitsNeededForMove)
            {
                CurrentHitCount = 1;
            }
            else
            {
                CurrentHitCount = currentHitCount + 1;

                return;
            }
            animationPlayer.PlayNextAnimation();
            InvokeStartDecreaseActivity();
        }

        [Category("Debug Functions")]
        [Verb]
        public void Hit()
        {
            // Validations omitted because the debugHit is triggered manually in ideal scenarios.
            CurrentHitCount = 1;
            // Unlike the gameplay Hit, this skips turning the fan on and leaves the move counter
            // unchanged.
            animationPlayer.PlayNextAnimation();
            InvokeStartDecreaseActivity();
        }

        [Verb]
        [Category("Debug Functions")]
        public void DecreaseActivity()
        {
            // The increment is overwritten on the next line, so the move counter ends at 0.
            StartDecreaseActivity();
            CurrentMoveCount = 0;
        }

        [Verb]
        [Category("Debug Functions")]
        public void TurnOn()
        {
            SetTurnedOnEnabled(true);
            CurrentMoveCount = -1;
        }

        [Category("Debug Functions")]
        [Verb]
        public void TurnOff()
        {
            SetTurnedOnEnabled(false);
            CurrentMoveCount = -2;
        }

        [Category("Debug Functions")]
        [Verb]
        public void ResetCounters()
        {
            CurrentHitCount = 1;
            CurrentMoveCount = 0;
        }

        private void SetTurnedOnEnabled(bool isEnabled)
        {
            IsTurnedOn = isEnabled;

            // Keeps the belt's active state in step with IsTurnedOn; ConveyorBeltGameObject must
            // be assigned before this runs.
            conveyorBelt.SetActive(isEnabled);
        }

        private void InvokeStartDecreaseActivity()
        {
        }

        private void StartDecreaseActivity()
        {
            CurrentMoveCount = currentMoveCount + 1;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Delegates the token write to FastAccess, using the static map that every Fan
            // instance shares.
            FastAccess.SetFastValue<Fan>(__FastAccessMap, this, token, level, value);
        }
    }
}
