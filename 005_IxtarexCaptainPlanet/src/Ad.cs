/*
 * Enumerations naming advertising providers, with NONE as the final member, and ad formats, plus a
 * mutable struct holding four integer edge values.
 */
namespace Ixtarex.CaptainPlanet {
    public enum AdProvider {
        ADMOB,
        FAN,
        GLADS,
        UNITYADS,
        VUNGLE,
        IRONSOURCE,
        APPLOVIN,
        NONE
    }

    public enum AdType {
        ADS_BANNER,
        ADS_INTERSTITIAL,
        ADS_INCENTIVISED,
        ADS_OFFERWALL
    }

    public struct Insets {
        public int Top;
        public int Left;
        public int Bottom;
        public int Right;
    }
}
