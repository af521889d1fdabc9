/*
 * Runs the magic book's activate state: a tap adds a charge to the DestructibleItem and, if that
 * works, blocks taps and triggers shuffles through the ShuffleController. With no
 * ActivateStateDuration set, only one immediate shuffle runs; otherwise shuffles, unblocking and a
 * destroy attempt are timed off the duration and ShuffleDelay. A refused charge instead leads to a
 * destroy attempt half a second later. The input block is kept in one scope field and is freed on
 * a timer, on a destroy attempt, or when the component stops.
 */
using System;
using Game.Components;
using Game.Scripts.Destructible;
using Game.Scripts.Tweening;
using Game.Utils;
using static Game.Utils.BallColorUtils;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.MagicBookLevelMechanic {
    [Component("Scripts/LevelMechanics/MagicBook/MagicBookActivateStateController")]
    public class MagicBookActivateStateController : Component , IFastAccess {
        
        DestructibleItem _destructibleItem;
        public DestructibleItem DestructibleItem { set { _destructibleItem = value; } }

        ShuffleController _shuffleController;
        public ShuffleController ShuffleController { set { _shuffleController = value; } }
        
        Time _activateStateDuration;
        public Time ActivateStateDuration { set { _activateStateDuration = value; } }

        Time _shuffleDelay;
        public Time ShuffleDelay { set { _shuffleDelay = value; } }

        InputBlockScope inputblock;
        private InputHandler InputHandler
        {
            get
            {
                return GameObject.GetComponent<InputHandler>();
            }
        }

        /// <summary>
        /// A null duration marks the book as not yet in its activate state and switches
        /// StartActivateState to a single immediate shuffle.
        /// </summary>
        bool IsBeforeActivateState => _activateStateDuration == null;

        public override void OnStop()
        {
            FreeInput();
        }

        [Exposed]
        public void TryStartActivateState()
        {
            if (!_destructibleItem.TryAddCharge())
            {
                World.TimeManager.Add(new Time(0.5f), () => TryToDestroy(), GameObject);
                return;
            }

            BlockInput();

            StartActivateState();
        }

        [Exposed]
        public void StartActivateState()
        {
            if (IsBeforeActivateState)
            {
                _shuffleController.Shuffle();
            }
            else
            {
                // Timeline, e.g. with duration 2 s and delay 0.5 s: shuffle at 0.5 s, input freed
                // and destroy tried at 2 s, second shuffle at 3 s.
                _shuffleController.ScheduleShuffle(_shuffleDelay);

                ScheduleAction(() => {
                    FreeInput();
                }, _activateStateDuration);
                
                _shuffleController.ScheduleShuffle((_activateStateDuration.Add(_shuffleDelay)).Add(_shuffleDelay));
                
                ScheduleAction(TryToDestroy, _activateStateDuration);
            }
        }

        void BlockInput()
        {
            inputblock = InputHandler.PushState(new NoTapsState());

        }

        void FreeInput()
        {
            // The null-conditional call and the reset to null let FreeInput run more than once, as
            // the timer, TryToDestroy and OnStop may all call it.
            inputblock?.Dispose();
            inputblock = null;

        }

        void ScheduleAction(Action action, Time delay)
        {
            World.TimeManager.Add(delay, action, GameObject);
        }

        void TryToDestroy()
        {
            _destructibleItem.TryToDestroy();

            if (!IsBeforeActivateState)
            {
                FreeInput();
            }
        }
    }
}
