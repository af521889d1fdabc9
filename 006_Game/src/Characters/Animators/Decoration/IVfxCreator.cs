using System;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    /// <summary>
    /// A decorator that spawns an effect, after its own delay, at the position the provider gives.
    /// </summary>
    public interface IVfxCreator
    {
        void CreateDelayedVfx(Func<Vector3> worldPositionProvider);
    }
}
