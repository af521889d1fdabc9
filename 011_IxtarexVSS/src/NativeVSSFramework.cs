/*
 * Provides one shared string constant, DllName, for the native framework.
 */
namespace Ixtarex.VSS
{
    internal static class NativeVSSFramework
    {
        public const string DllName = "__Internal";
    }
}
