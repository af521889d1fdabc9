/*
 * Static file helpers: DirectoryCopy takes source and destination directory names and a flag for
 * including subdirectories.
 */
using System.Runtime.CompilerServices;
using System.Security;

namespace Ixtarex.Util
{
    public static class FileExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs) {}
    }
}
