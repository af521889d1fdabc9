/*
 * Turns move-started and move-ended events into one moving flag and fires a callback only when
 * that flag changes, so repeated events collapse into one callback each. Start subscribes to both
 * events. Stop drops the start listener and, if a move is in progress, clears the flag and raises
 * a move-ended event. The event manager is looked up through the first GameLogic on each access.
 */
using Game.Components;
using Game.Scripts.Events;
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class PlayerMoveObserver
    {
        /// <summary>
        /// Both callbacks are invoked without a null check, so they must be set before Start or the
        /// first state change throws.
        /// </summary>
        public System.Action OnPlayerMoveStarted { private get; set; }

        public System.Action OnPlayerMoveEnded { private get; set; }
        
        public bool IsPlayerMoving { get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private set; }

        private GameLogic GameLogic => Find.First<GameLogic>();

        private EventManager EventManager => GameLogic.EventManager;

        private World World => GameApplication.Instance.World;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Start()
        {
            EventManager.AddListener<MoveStartedEvent>(OnMoveStarted);
            EventManager.AddListener<MoveEndedEvent>(OnMoveEnded);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void Stop()
        {
            EventManager.RemoveListener<MoveStartedEvent>(OnMoveStarted);
            
            if (IsPlayerMoving == false) return;
            // The flag is cleared before the event is raised, so OnMoveEnded, which guards on it,
            // does not also fire OnPlayerMoveEnded.
            IsPlayerMoving = false;
            _ = EventManager.Trigger(typeof(MoveEndedEvent));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void OnMoveStarted(Tile tile)
        {
            if (IsPlayerMoving == false)
            {
                IsPlayerMoving = true;
                OnPlayerMoveStarted();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void OnMoveEnded()
        {
            if (IsPlayerMoving)
            {
                IsPlayerMoving = false;
                OnPlayerMoveEnded();
            }
        }
    }
}
