/*
 * Describes a blend as a source and a destination factor for color plus a separate pair for alpha.
 * The constructor fills all four, and its defaults (One for source, Zero for destination) make a
 * plain new BlendStates() describe an opaque blend, which IsOpaque recognizes.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Graphics
{
    public class BlendStates
    {
        private Blend AlphaSourceBlend;
        private Blend AlphaDestinationBlend;
        private Blend ColorSourceBlend;
        private Blend ColorDestinationBlend;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlendStates(Blend colorSource = Blend.One, Blend colorDest = Blend.Zero,
            Blend alphaSource = Blend.One, Blend alphaDest = Blend.Zero)
        {
            ColorSourceBlend = colorSource;
            ColorDestinationBlend = colorDest;
            AlphaSourceBlend = alphaSource;
            AlphaDestinationBlend = alphaDest;
        }

        public static BlendStates Additive { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public static BlendStates AlphaBlend { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public static BlendStates Opaque { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public static BlendStates Screen { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// True only when all four factors equal the constructor defaults; changing any one, such
        /// as a color destination of One, makes it false.
        /// </summary>
        public bool IsOpaque { [MethodImpl(MethodImplOptions.NoInlining)] get => ColorSourceBlend == Blend.One && ColorDestinationBlend == Blend.Zero && AlphaSourceBlend == Blend.One && AlphaDestinationBlend == Blend.Zero; }
    }
}
