/*
 * Declares the native library name, an interface exposing a wrapper's native pointer, and delegate
 * types for filtering and ordering Asset values.
 */
#pragma warning disable 465
using System;
using System.Runtime.CompilerServices;

#region Native
namespace Manhattan
{
    internal static class Native
    {
        public const string DllName = "__Internal";
    }

    internal interface INativeReference
    {
        IntPtr Self { [MethodImpl (MethodImplOptions.NoInlining)] get; }
    }

    public delegate bool AssetSelector(Asset i_candidate);
    public delegate bool AssetSorter(Asset i_first, Asset i_second);
}

#endregion

#pragma warning restore 465
