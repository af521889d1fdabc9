using System;

namespace Game.Components
{
    public static class PlayUIScreenAction
    {
        /// <summary>
        /// Opens the screen of the handler.
        /// </summary>
        public static void Start(Action screen) => screen();
    }
}
