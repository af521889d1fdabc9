namespace Game.Scripts
{
    /// <summary>
    /// The black screen that covers a level while it loads and when it is left: the game logic
    /// hides it once the level has loaded and shows it again when it stops.
    /// </summary>
    public class Blackout
    {
        public static Blackout Instance { get; } = new Blackout();

        // whether the black screen covers the level
        private bool isShown = true;

        public void Hide()
        {
            isShown = false;
        }

        public void Show(bool animated)
        {
            isShown = true;
        }
    }
}
