using System;
using Ixtarex.Engine;

namespace Game.Scripts.VfxModifier
{
    /// <summary>
    /// Changes a VFX game object once it is created (its parent, position, scale, rotation...).
    /// </summary>
    public interface IVfxModifier
    {
        /// <summary>
        /// The change, applied to the created VFX game object.
        /// </summary>
        Action<GameObject> Action { get; }
    }
}
