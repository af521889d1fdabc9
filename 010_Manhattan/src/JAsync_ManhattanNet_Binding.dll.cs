/*
 * Declares an empty public class whose only member is a parameterless constructor that does
 * nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Manhattan
{
    public class ManhattanNet_Binding_Dll
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManhattanNet_Binding_Dll() {}
    }
}
