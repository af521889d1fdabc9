/*
 * Easing class with no state; only a public parameterless constructor is declared.
 */
#region
using System.Runtime.CompilerServices;
#endregion
namespace Ixtarex.Engine.UI.Animation.Easing
{
    public class Overbounce
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Overbounce()
        {
        }
    }
}
