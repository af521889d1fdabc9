/*
 * Extension method that lets any DisplayObject be given a position from a Vector3 world position,
 * called as obj.SetPositionFromWorldPos(pos).
 */
#region

using System.Runtime.CompilerServices;

using System.Reactive;
using System.Reactive.Linq;
#endregion
namespace Ixtarex.Engine.UI.Flash.Display
{
    public static class DisplayObjectExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPositionFromWorldPos(this DisplayObject obj, Vector3 worldPos)
        {
        }
    }
}
