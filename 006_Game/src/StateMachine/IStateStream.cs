namespace Game.StateMachine
{
    /// <summary>
    /// The states an object goes through, one at a time (a stage's default state, its fulfilled
    /// state).
    /// </summary>
    public interface IStateStream
    {
        void SetState(object state);

        /// <summary>
        /// Sets the state unless the stream refuses it; true when it was set.
        /// </summary>
        bool TrySetState(object state);

        /// <summary>
        /// The current state when it is a T; null otherwise.
        /// </summary>
        T GetState<T>() where T : class;
    }
}
