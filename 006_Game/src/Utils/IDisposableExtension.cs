using Ixtarex.Engine;
using System;

namespace Game.Utils
{
    public static class IDisposableExtension
    {
        public static void DisposeOnRenderThread(this IDisposable subject)
        {
        }
    }
}
