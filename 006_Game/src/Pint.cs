using System.Runtime.CompilerServices;

namespace Game
{
    internal class W
    {
        private int _;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void set(int value) => this._ = value ^ 25405460;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int get() => this._ ^ 25405460;
    }

    internal static class R
    {
        private static readonly int m;
        private static readonly int m1;
        private static readonly int b;
        private static int a;
    }

    /// <summary>
    /// Each value is written into two W holders. Save data writes it as a plain number.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Game.Utils.JsonConverters.PintConverter))]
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
            k = new W();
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
            s.set(0);
            k.set(0);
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

        /// <summary>
        /// Adds delta to the value (a negative delta takes away).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int delta)
        {
            Set((int)this + delta);
        }

        /// <summary>
        /// The value, read back from the holder that Set leaves in place.
        /// </summary>
        public static implicit operator int(Pint value) => value.s.get();

        public static implicit operator Pint(int value) => new Pint(value);

        public override string ToString() => ((int)this).ToString();
    }
}
