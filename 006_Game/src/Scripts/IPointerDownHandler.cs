namespace Game.Scripts
{
    /// <summary>
    /// A board element that takes the press of a pointer (a touch) on it.
    /// </summary>
    public interface IPointerDownHandler
    {
        void OnPointerDown();
    }
}
