/*
 * Gives every Control a SetActive(bool) call, declared as an extension method on the engine's
 * Control type.
 */
using Ixtarex.Engine.UI.Controls;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public static class ControlExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetActive(this Control control, bool active)
        {
        }
    }
}
