/*
 * Counts used moves as Progress against a move limit held in TargetAmount, so the condition is
 * fulfilled when the moves run out. Update sets progress from a moves-left count. PurchaseMoves
 * and AddMoves take moves back off the used total and publish the amount briefly through
 * MovePurchaseCounter.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using Game.Components;
using Game.Scripts.Events;

namespace Game.Scripts.Conditions
{
    [Component("Scripts/Conditions/MoveCounterCondition", false)]
    public class MoveCounterCondition : Condition
    {
        public int MovePurchaseCounter { get; private set; }

        public override void OnStart()
        {
            base.OnStart();

            EventManager.Instance.OnMoved += OnMoved;
        }

        public override void OnStop()
        {
            base.OnStop();

            EventManager.Instance.OnMoved -= OnMoved;
        }

        public void PurchaseMoves(int amount)
        {   
            // Lowers the used moves: with target 20 and progress 18, buying 5 leaves 13 used and 7
            // left. The clamp stops progress at 0.
            Progress -= amount;
            
            MovePurchaseCounter = amount;
            EventManager.Instance.OnMovesPurchased?.Invoke();
            
            // MovePurchaseCounter is cleared again by a real-time timer scheduled with the
            // argument 1.
            Timing.Instance.ScheduleRealTimeTimer(_ => MovePurchaseCounter = 0, 1);
        }
        
        public void AddMoves(int amount)
        {
            // Same steps and effect as PurchaseMoves.
            Progress = Progress - amount;

            MovePurchaseCounter = amount;
            EventManager.Instance.OnMovesPurchased?.Invoke();
            
            Timing.Instance.ScheduleRealTimeTimer(_ => MovePurchaseCounter = 0, 1);
        }

        /// <summary>
        /// Sets the moves used from the moves left.
        /// </summary>
        public void Update(int movesLeft)
        {
            // Example: a target of 20 with 5 moves left gives progress 15.
            Progress = TargetAmount - movesLeft;
        }

        void OnMoved(Tile tile)
        {
            // The move is counted once, by GameLogic.Move, which the tap calls next.
            // Subscribed on each move and removed at the first "Progress" property notification,
            // which then restores interactivity.
            PropertyChanged += MoveCounterCondition_PropertyChanged;
        }

        private void MoveCounterCondition_PropertyChanged(Component sender, string propertyName)
        {
            if (propertyName != "Progress")
            {
                return;
            }

            // One handler instance is removed per Progress notification, matching the one
            // subscription made per move.
            PropertyChanged -= MoveCounterCondition_PropertyChanged;
            Find.First<GameLogic>().RestoreInteractable(nameof(MoveCounterCondition_PropertyChanged));
        }
    }
}
