/*
 * Keeps the ordered list of data folders that files are loaded from and mirrors it into a native
 * file system object. The constructor creates the native object through InitSelf and then
 * registers two static callbacks, which native code invokes when a file opens or closes. Those
 * callbacks find the running instance and raise the FileOpened and FileClosed events. OnCreate
 * sets the root path and builds the data path list from the command line plus the program's Data
 * folder. It then hands that list to native code and raises DataPathsChanged. FindDataFile and
 * GetResourcePath resolve relative paths against the list in order, and Dispose runs Disposing
 * handlers, destroys the native object and marks the instance disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    using Ixtarex.Templates;

#pragma warning disable 0108

    public class FileSystemManager : ISystem, IDisposable, INativeReference
    {
        /// <summary>
        /// 读模式或写模式。
        /// </summary>
        public enum OpenMode
        {
            Read,
            Write,
        }

        /// <summary>
        /// An immutable pair of a path and its open mode, built fresh for every FileOpened
        /// notification.
        /// </summary>
        public struct OpenedFileInfo
        {
            private readonly string path;
            private readonly OpenMode openMode;

            public string Path { [MethodImpl(MethodImplOptions.NoInlining)] get { return path; } }
            public OpenMode OpenMode { [MethodImpl(MethodImplOptions.NoInlining)] get { return openMode; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OpenedFileInfo(string p, OpenMode m)
            {
                path = p;
                openMode = m;
            }
        }

        /// <summary>
        /// Carries only the path of the closed file; one is built for every FileClosed
        /// notification.
        /// </summary>
        public struct ClosedFileInfo
        {
            private readonly string path;

            public string Path { [MethodImpl(MethodImplOptions.NoInlining)] get { return path; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ClosedFileInfo(string p)
            {
                path = p;
            }
        }

        public delegate void FileOpenedFunc(string filepath, OpenMode openMode);

        public delegate void FileClosedFunc(string filepath);

        /// <summary>
        /// One data folder and its watch flag. useFileWatcher defaults to true, and OnCreate sets
        /// it to false only for the program's own Data folder.
        /// </summary>
        public struct DataPathInfo
        {
            private string _dataPath;
            private bool _useFileWatcher;

            public string DataPath { [MethodImpl(MethodImplOptions.NoInlining)] private set { _dataPath = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _dataPath; } }
            public bool UseFileWatcher { [MethodImpl(MethodImplOptions.NoInlining)] private set { _useFileWatcher = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _useFileWatcher; } }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DataPathInfo(string path, bool useFileWatcher = true)
            {
                _dataPath = path;
                _useFileWatcher = useFileWatcher;
            }
        }

        private string rootPath;
        private string dataPath;
        /// <summary>
        /// The last segment of rootPath, set in OnCreate; for a root of /games/app it is app.
        /// </summary>
        private string rootPathLeaf;
        /// <summary>
        /// The ordered source of DataPaths; it stays null until OnCreate assigns it.
        /// </summary>
        private List<DataPathInfo> dataPathInfos;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public FileSystemManager()
        {
            // Must come first: InitSelf stores the native pointer in self, and both SetCallback
            // calls below pass self to native code.
            this.ConstructNative();
            // Native code keeps only the pointers; these fields keep the delegates alive.
            this.FileOpenedDelegate = _OnFileOpened;
            this.FileClosedDelegate = _OnFileClosed;
            this.SetCallback(this.FileOpenedDelegate);
            this.SetCallback(this.FileClosedDelegate);
        }

        public string RootPath { [MethodImpl(MethodImplOptions.NoInlining)] private set { rootPath = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return rootPath; } }
        public string DataPath { [MethodImpl(MethodImplOptions.NoInlining)] private set { dataPath = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return dataPath; } }
        public string RootPathLeaf { [MethodImpl(MethodImplOptions.NoInlining)] private set { rootPathLeaf = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return rootPathLeaf; } }

        public IEnumerable<string> SearchPaths { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public List<DataPathInfo> DataPathInfos { [MethodImpl(MethodImplOptions.NoInlining)] private set { dataPathInfos = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return dataPathInfos; } }
        public IEnumerable<string> DataPaths
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Yields paths in list order. A null list yields nothing, so lookups made before
                // OnCreate find no file.
                foreach (var info in this.dataPathInfos ?? new List<DataPathInfo>())
                    yield return info.DataPath;
            }
        }
        /// <summary>
        /// Raised once at the end of OnCreate, after native code has received every data path.
        /// </summary>
        private EventHandler dataPathsChanged;
        public event EventHandler DataPathsChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { dataPathsChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { dataPathsChanged -= value; }
        }
        private Action<OpenedFileInfo> fileOpened;
        public event Action<OpenedFileInfo> FileOpened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { fileOpened += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { fileOpened -= value; }
        }
        private Action<ClosedFileInfo> fileClosed;
        public event Action<ClosedFileInfo> FileClosed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { fileClosed += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { fileClosed -= value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_Destruct(IntPtr self);

        /// <summary>
        /// The actual declaration of the C++ construction method we'll get a pointer back from
        /// </summary>
        /// <returns>A pointer to the new 'FileSystemManager' instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr FileSystemManager_Construct();

        // a callback mechanism is demonstrated here
        // to allow interaction with file system systems
        // C# sets the function and the C++ code calls it,
        // when it is needed
        protected FileOpenedFunc FileOpenedDelegate;
        protected FileClosedFunc FileClosedDelegate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_SetCallback(IntPtr self, FileOpenedFunc fileOpened);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_SetCallback0(IntPtr self, FileClosedFunc fileClosed);

        /// <summary>
        /// Static, so native code can call it through a function pointer. It reaches the instance
        /// through the application's system lookup, writes the path and mode to the console, and
        /// drops the notification when there is no application or no FileSystemManager.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(FileOpenedFunc))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void _OnFileOpened(string path, OpenMode openMode)
        {
            Console.Write($"file read: { path }, { openMode }");
            FileSystemManager fsystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
            fsystem?.OnFileOpened(path, openMode);
        }

        /// <summary>
        /// Uses the same lookup as _OnFileOpened, but writes nothing to the console.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(FileClosedFunc))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void _OnFileClosed(string path)
        {
            FileSystemManager fsystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
            fsystem?.OnFileClosed(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnFileOpened(string path, OpenMode openMode)
        {
            // When no handler is subscribed, the null-conditional call does nothing.
            this.fileOpened?.Invoke(new OpenedFileInfo(path, openMode));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnFileClosed(string path)
        {
            this.fileClosed?.Invoke(new ClosedFileInfo(path));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr FileSystemManager_GetSearchPaths_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_Init_private(IntPtr self, IntPtr rootPath, IntPtr dataPath);

        /// <summary>
        /// Reads rootPath and dataPath at call time, so both must be set before this runs. Each
        /// string is converted through TalrolinString to the IntPtr the native call expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeDataPaths()
        {
            // The same pointer the self field holds, read through the interface.
            var self = ((INativeReference)this).Self;
            var rootPathPtr = (TalrolinString)this.rootPath;
            var dataPathPtr = (TalrolinString)this.dataPath;
            FileSystemManager_Init_private(self, rootPathPtr, dataPathPtr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_AddDataPath_private(IntPtr self, IntPtr dataPath, [MarshalAs (UnmanagedType.U1)] bool front);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_RemoveDataPath_private(IntPtr self, IntPtr dataPath);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void FileSystemManager_SetUseObfuscatedFileSystem(IntPtr self, [MarshalAs (UnmanagedType.U1)] bool useObfuscated);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr FileSystemManager_GetAndroidDataFolderPath();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport ("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr FileSystemManager_ListApkFiles_private(IntPtr self, IntPtr rootpath);

        /// <summary>
        /// The program's own folder is the root; its Data folder, where the shipped data files are
        /// copied, is the last data path, after those the command line gives (joined by the
        /// platform's path separator).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnCreate()
        {
            // Trailing separators are trimmed so that GetFileName returns the folder name. For
            // example, /games/app/ becomes /games/app and the leaf is app; without the trim the
            // leaf would be empty.
            this.RootPath = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            this.RootPathLeaf = Path.GetFileName(this.RootPath);

            // Order matters: command-line paths come first in the order given, and the program's
            // Data folder is always last.
            var infos = new List<DataPathInfo>();
            var given = GameApplication.Instance?.Args?.DataPaths;
            if (!string.IsNullOrEmpty(given))
            {
                // Empty entries are dropped and each path is made absolute against the current
                // directory. On a platform whose separator is a colon, a:b:: gives the full paths
                // of a and b.
                foreach (var path in given.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
                    infos.Add(new DataPathInfo(Path.GetFullPath(path)));
            }
            // The program's Data folder, always added and never watched.
            infos.Add(new DataPathInfo(Path.Combine(this.RootPath, "Data"), false));
            this.DataPathInfos = infos;
            // The main data path is the first entry. With no command-line paths it is
            // RootPath/Data.
            this.DataPath = infos[0].DataPath;

            // Native code is initialized with the root and the first path, then each later path is
            // added with front false, in list order. For a and b given on the command line, that
            // is Init(root, a), then Add(b), then Add(root/Data).
            this.InitializeDataPaths();
            for (int i = 1; i < infos.Count; i++)
                this.AddDataPath_private(infos[i].DataPath, false);
            this.dataPathsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The file that a path relative to the data paths names: the first data path that holds
        /// it wins. A rooted path is taken as it is; null when no data path holds the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FindDataFile(string path)
        {
            // Rooted paths skip the search entirely, but the file must still exist.
            if (Path.IsPathRooted(path))
                return File.Exists(path) ? path : null;
            // The first match wins. With data paths a and root/Data both holding x.txt, the result
            // is a/x.txt.
            foreach (var dataPath in this.DataPaths)
            {
                var candidate = Path.Combine(dataPath, path);
                if (File.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// The full path of a resource of the application's data: the data path's file that holds
        /// it, else where it goes under the main data path. A rooted path, or one with no file
        /// system running, is taken as it is.
        /// </summary>
        public static string GetResourcePath(string relativePath)
        {
            var fsystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
            // The input comes back unchanged when there is no application or file system manager,
            // when OnCreate has not set DataPath yet, or when the path is rooted.
            if (fsystem?.DataPath == null || Path.IsPathRooted(relativePath))
                return relativePath;
            // A file found in any data path wins. Otherwise the path is placed under the main data
            // path, so tex/a.png that is not found becomes DataPath/tex/a.png even though no such
            // file exists.
            return fsystem.FindDataFile(relativePath) ?? Path.Combine(fsystem.DataPath, relativePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnUpdate(double dt) { }
        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnDestroy() { }

        #region Native
        [TemplateIgnoreAttribute(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }
        /// <summary>
        ///  occurs when the instance is disposing, for perform a custom destruct
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { disposingHandler += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { disposingHandler -= value; }
        }
        [TemplateIgnoreAttribute(true)]
        private IntPtr self;
        private Action disposingHandler;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // A pointer can be set only once, and a second call throws. The constructor already
            // calls ConstructNative, so a subclass must not call InitSelf again.
            if (this.self != IntPtr.Zero)
                throw new NotSupportedException("This object is already initialized!");
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void CloseHandle()
        {
            // The native object is destroyed only if this instance owns it, has not been disposed
            // and still holds a pointer.
            if (this.autoDestroy && !this.disposed && this.self != IntPtr.Zero)
            {
                FileSystemManager_Destruct(this.self);
                // Zeroing the pointer means a repeated Dispose does not destroy the native object
                // twice.
                this.self = IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose()
        {
            // The explicit interface call forwards to the public Dispose, so both paths behave the
            // same.
            this.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Dispose()
        {
            // Disposing handlers run while the native handle is still valid.
            this.disposingHandler?.Invoke();
            // Cleared so handlers run at most once, even if Dispose is called again.
            this.disposingHandler = null;
            this.CloseHandle();
            // Runs after CloseHandle because CloseHandle checks the disposed flag that Dispose2
            // sets; reversing the order would skip destroying the native object.
            this.Dispose2(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing)
        {
            // Subclasses that override this should keep setting the flag, since CloseHandle relies
            // on it.
            this.disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative()
        {
            // autoDestroy takes its default of true, so Dispose destroys the native object this
            // creates.
            this.InitSelf(FileSystemManager_Construct());
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void SetCallback(FileOpenedFunc fileOpened)
        {
            // The overload is chosen by delegate type: an opened-file delegate goes to
            // FileSystemManager_SetCallback and a closed-file delegate to
            // FileSystemManager_SetCallback0.
            FileSystemManager_SetCallback(this.self, fileOpened);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void SetCallback(FileClosedFunc fileClosed)
        {
            FileSystemManager_SetCallback0(this.self, fileClosed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void Init_private(string rootPath, string dataPath)
        {
            // Both converted strings are disposed as soon as the native call returns.
            using (var rootPathPtr = (TalrolinString)rootPath)
            using (var dataPathPtr = (TalrolinString)dataPath)
                FileSystemManager_Init_private(this.self, rootPathPtr, dataPathPtr);
        }

        /// <summary>
        /// front is passed straight to native code. OnCreate always passes false, so added paths
        /// follow those already registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected void AddDataPath_private(string dataPath, [MarshalAs(UnmanagedType.U1)] bool front)
        {
            using (var dataPathPtr = (TalrolinString)dataPath)
                FileSystemManager_AddDataPath_private(this.self, dataPathPtr, front);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void RemoveDataPath_private(string dataPath)
        {
            // The string is converted and disposed around the call, the same way as in
            // AddDataPath_private.
            using (var dataPathPtr = (TalrolinString)dataPath)
                FileSystemManager_RemoveDataPath_private(this.self, dataPathPtr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void SetUseObfuscatedFileSystem([MarshalAs(UnmanagedType.U1)] bool useObfuscated)
        {
            FileSystemManager_SetUseObfuscatedFileSystem(this.self, useObfuscated);
        }
        #endregion
    }
}
