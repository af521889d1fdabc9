/*
 * Declares part of a disposable editor helper whose nested Vertex struct has a write-only Vector2
 * Position.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using System;
using System.Runtime.CompilerServices;

namespace Game.Scripts.Spawning
{
    public partial class SpawningPointEditorHelper : System.IDisposable
    {
        public struct Vertex { public Vector2 Position { [MethodImpl( MethodImplOptions.NoInlining )] set{} } }
    }
}
