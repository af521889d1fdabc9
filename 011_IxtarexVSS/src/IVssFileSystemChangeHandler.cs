/*
 * Declares an internal callback contract for file system notifications, using System.IO event
 * argument types for content changes, renames and watcher errors, each delivered through its own
 * method.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.VSS
{
    internal interface IVssFileSystemChangeHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnChanged(FileSystemEventArgs e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnRenamed(RenamedEventArgs   e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnError(ErrorEventArgs       e);
    }
}
