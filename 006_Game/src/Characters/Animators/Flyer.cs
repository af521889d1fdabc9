using System;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    /// <summary>
    /// Marks an object launched as a character's flyer; tells when its flight has ended.
    /// </summary>
    public class Flyer : Component
    {
        public event Action OnEnd;

        public void End()
        {
            this.OnEnd?.Invoke();
        }
    }
}
