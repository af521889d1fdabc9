/*
 * Carries only a step number, which is publicly readable and settable.
 */
using System.Runtime.CompilerServices;

namespace UserInterface.Tutorials
{
    public class StepTileFinder
    {
        public int Step { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
