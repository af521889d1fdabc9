using System.Runtime.CompilerServices;

namespace Game
{
    internal class W
    {
        private int _;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void set(int value) => this._ = value ^ 25405460;
    }

    internal static class R
    {
        private static readonly int m;
        private static readonly int m1;
        private static readonly int b;
        private static int a;
    }

    /// <summary>
    /// Each value is written into two W holders.
    /// </summary>
    public class Pint
    {
        private W s;
        private W k;

        private uint d;

        /// <summary>
        /// NoInlining keeps these members as separate calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void init()
        {
            s = new W();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void deinit()
        {
            k = new W();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pint(int n)
        {
            init();
            s.set(n);
            k.set(n);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Pint()
        {
            init();
            // set XORs again, so this stores 0 in the field.
            s.set(0 ^ 25405460);
            k.set(0 ^ 25405460);
        }

        // ReSharper disable once InconsistentNaming
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(int v)
        {
            init();
            s.set(v);
            k.set(v);
            deinit();
        }
    }
}
