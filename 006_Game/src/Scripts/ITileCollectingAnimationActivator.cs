namespace Game.Scripts
{
    /// <summary>
    /// Plays an animation event on a collected tile's visuals: one <see cref="AnimationActivator"/>,
    /// or an <see cref="AnimationActivatorGroup"/> in its place.
    /// </summary>
    public interface ITileCollectingAnimationActivator
    {
        void TriggerEvent(string eventName, float time = 0f);
    }
}
