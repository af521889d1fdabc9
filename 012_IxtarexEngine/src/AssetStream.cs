/*
 * Declares an asset stream type derived from TalrolinStream, overriding CanRead with a getter-only
 * property.
 */
namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

#pragma warning disable 0108, 1591

    public class AssetStream : TalrolinStream
    {
        public override bool CanRead { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
