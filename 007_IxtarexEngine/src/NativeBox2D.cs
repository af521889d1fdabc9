/*
 * Holds the library name for native Box2D calls; "__Internal" names symbols linked into the
 * running executable.
 */
namespace Ixtarex.Engine
{
    internal static class NativeBox2D
    {
        public const string DllName = "__Internal";
    }
}
