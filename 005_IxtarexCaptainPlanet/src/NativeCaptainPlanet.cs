/*
 * Holds the native library name; "__Internal" makes DllImport bind to symbols linked into the
 * executable itself.
 */
namespace Ixtarex.CaptainPlanet {
    internal static class NativeCaptainPlanet {
        public const string DllName = "__Internal";
    }
}
