namespace Game.Scripts.Quests
{
    public abstract partial class Quest
    {
        /// <summary>
        /// From its start on, the quest is fulfilled (once) when its saved progress reaches the
        /// target.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            OnProgressChanged += CheckFulfilled;
            CheckFulfilled();
        }

        public override void OnStop()
        {
            OnProgressChanged -= CheckFulfilled;
            base.OnStop();
        }

        private void CheckFulfilled()
        {
            if (!Fulfilled && Progress >= TargetAmount)
            {
                Fulfilled = true;
                OnFulfilled?.Invoke();
            }
        }
    }
}
