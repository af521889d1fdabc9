using System.Collections.Generic;

namespace Game.Scripts
{
    /// <summary>
    /// The T components of a level's stages; Visible holds those on the shown stage (objects of
    /// hidden stages are disabled).
    /// </summary>
    public class Staged<T> where T : class
    {
        private readonly Level level;

        public Staged(Level level)
        {
            this.level = level;
        }

        public IEnumerable<T> Visible => level.GameObject.GetComponentsInChildren<T>(false);
    }
}
