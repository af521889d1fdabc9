using System;

namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    using Ixtarex.Templates;
    using Ixtarex.Util;

#pragma warning disable 0067

    /// <summary>
    /// AssetBuilder declares FileSystemManager as a system it depends on.
    /// </summary>
    [DependsOf(typeof(FileSystemManager))]
    public class AssetBuilder : ISystem, IDisposable, INativeReference
    {
        private bool autoDestroy;
        private bool disposed;

        // P/Invoke is done via C++ wrappers, see below
        [MethodImpl(MethodImplOptions.NoInlining)]
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void AssetBuilder_Destruct(IntPtr self);

        /// <summary>
        /// The actual declaration of the C++ construction method we'll get a pointer back from
        /// </summary>
        /// <returns>A pointer to the new 'AssetBuilder' instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr AssetBuilder_Construct();

        // a callback mechanism is demonstrated here
        // to allow interaction with file system systems
        // C# sets the function and the C++ code calls it,
        // when it is needed

        /// <summary>
        /// Prototype of the "build file" function
        /// </summary>
        /// <param name="path">The path of the source file that needs to be built</param>
        /// <returns>The file stream of the built file</returns>
        public delegate System.IntPtr OnBuildFile(string path);

        /// <summary>
        /// Native code keeps only a function pointer to the delegate. The caller must keep the
        /// OnBuildFile delegate referenced for as long as native code may call it, or the garbage
        /// collector can free it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void AssetBuilder_SetOnBuildFile_private(IntPtr self, OnBuildFile onBuildFile);

        /// <summary>
        /// The setter is private, so only this class can change AutoMake. It reads the autoMake
        /// field declared further down, which starts false.
        /// </summary>
        public bool AutoMake { [MethodImpl(MethodImplOptions.NoInlining)] private set { autoMake = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return autoMake; } }

        /// <summary>
        /// [Preserve] keeps a linker from stripping this parameterless constructor when nothing
        /// references it statically.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public AssetBuilder()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnDestroy()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] void ISystem.OnUpdate(double dt)
        {
        }

        #region Native
        /// <summary>
        /// Implemented explicitly, so the native pointer is reachable only through an
        /// INativeReference cast, not as a public member.
        /// </summary>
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
            // Protected, so only derived classes can subscribe to Disposing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { disposingHandler += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { disposingHandler -= value; }
        }
        private bool autoMake;
        [TemplateIgnoreAttribute(true)]
        private IntPtr self;
        private Action disposingHandler;

        [MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected void SetOnBuildFile_private(OnBuildFile onBuildFile)
        {
            AssetBuilder_SetOnBuildFile_private(self, onBuildFile);
        }
        #endregion
    }
}
