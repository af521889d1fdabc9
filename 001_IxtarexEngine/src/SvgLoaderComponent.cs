/*
 * Wraps a native SVG importer behind P/Invoke, keyed by one pointer, `self`. Activation constructs
 * the native object, then reloads. A reload reads the SVG text from assets, clears the native
 * data, passes the new text in and raises OnSvgReloaded. Listeners then read shapes, paths and
 * points through the query methods. ShapeCount and ReloadSVG check that `self` is non-zero, but
 * the other queries do not, so they should only be called after activation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    internal static class NativeSvgImporter
    {
        /// <summary>
        /// Every import below resolves its function under this library name.
        /// </summary>
        public const string DllName = "__Internal";
    }

    [Component("SvgLoaderComponent")]
    public class SvgLoaderComponent : Component, IDisposable, INativeReference
    {
        Action onSvgReloadedAction;     
        
        string svgFile;
        
        /// <summary>
        /// Pointer to the native importer; zero means it has not been constructed or has been
        /// closed.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr self = IntPtr.Zero;

        /// <summary>
        /// whenever the SVG file is reloaded
        /// </summary>
        public event Action OnSvgReloaded;

        /// <summary>
        /// Raised once by CloseHandle, before the native object is destroyed.
        /// </summary>
        Action disposingAction;
        

        /// <summary>
        /// Set through InitSelf; when false, CloseHandle forgets the pointer without destructing
        /// the native object.
        /// </summary>
        bool autoDestroy = true;
        /// <summary>
        /// Makes CloseHandle run its work only once.
        /// </summary>
        bool disposed = false;

        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SvgLoaderComponent_Destruct(IntPtr self);
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SvgLoaderComponent_Construct();
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SvgLoaderComponent_Init(IntPtr self, IntPtr xmlData);
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern void SvgLoaderComponent_Kill(IntPtr self);
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SvgLoaderComponent_GetShapeCount(IntPtr self);
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SvgLoaderComponent_GetPathCount(IntPtr self, int shapeIdx);
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool SvgLoaderComponent_IsNotClosed(IntPtr self, int shapeIdx);
        /// <summary>
        /// Writes up to maxPoints points into the buffer at o_points; GetPoints trims its result to
        /// the returned count.
        /// </summary>
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SvgLoaderComponent_GetPoints(IntPtr self, int shapeIdx, int pathIdx, IntPtr o_points, int maxPoints);

        public SvgLoaderComponent()
        {
            
        }

        [FileName( "All", "*.svg")]
        public string SvgFile
        {
            get { return svgFile; }
            set
            {
                svgFile = value;
                // Before activation the name is only stored; OnActivate reads the file later.
                if (self != IntPtr.Zero)
                    ReloadSVG();
            }
        }

        /// <summary>
        /// The native importer is made when the component starts working, and the file read again
        /// whenever it changes on disk.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
            // Kill does not zero `self`, so a later reactivation reuses the same native object.
            if (self == IntPtr.Zero)
                ConstructNative();
            GameApplication.Instance.DataChanged += Instance_DataChanged;
            // Reading at once lets listeners get shapes as soon as the component activates.
            ReloadSVG();
        }

        public override void OnDeactivate()
        {
            GameApplication.Instance.DataChanged -= Instance_DataChanged;
            // Kill only clears the native data; the native object stays alive until Dispose.
            Kill();
            base.OnDeactivate();
        }

        void Instance_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            // Both paths are compared as suffixes, with backslashes turned into slashes and case
            // ignored. For example, a changed path "D:\data\art/Logo.SVG" matches svgFile
            // "art\logo.svg".
            if (svgFile != null && e.FilePath != null && e.FilePath.Replace('\\', '/').EndsWith(svgFile.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase))
                ReloadSVG();
        }

        [Verb("Reload SVG file")]
        public void ReloadSVG()
        {
            if (string.IsNullOrEmpty(svgFile) || self == IntPtr.Zero)
                return;
            string xml;
            using (var stream = new TalrolinStream(svgFile, TalrolinStream_private.LocationType.Asset, TalrolinStream_private.OpenMode.Read))
            {
                // A file that is not there leaves the shapes as they were.
                if (!stream.IsOpen || !stream.CanRead)
                    return;
                using (var reader = new System.IO.StreamReader(stream))
                    xml = reader.ReadToEnd();
            }
            // Clearing happens only after the text was read, so a failed read keeps the old
            // shapes.
            Kill();
            // The converted string is disposed right after Init returns.
            using (var xmlData = (TalrolinString)xml)
                Init(xmlData);
            // Raised only after the new data is in place, so handlers query the fresh shapes.
            OnSvgReloaded?.Invoke();
        }

        /// <summary>
        /// The shapes of the file read last, each a list of paths of points.
        /// </summary>
        public int ShapeCount
        {
            // Returns zero when there is no native object, so callers can test this before using
            // the unchecked queries.
            get { return self == IntPtr.Zero ? 0 : SvgLoaderComponent_GetShapeCount(self); }
        }

        public int GetPathCount(int shapeIdx)
        {
            return SvgLoaderComponent_GetPathCount(self, shapeIdx);
        }

        public bool IsNotClosed(int shapeIdx)
        {
            return SvgLoaderComponent_IsNotClosed(self, shapeIdx);
        }

        /// <summary>
        /// The points of one path of a shape, at most maxPoints of them.
        /// </summary>
        public List<Vector2> GetPoints(int shapeIdx, int pathIdx, int maxPoints)
        {
            // A new buffer is allocated on every call and pinned so native code can write into it
            // directly.
            var points = new Vector2[maxPoints];
            var handle = GCHandle.Alloc(points, GCHandleType.Pinned);
            try
            {
                int count = SvgLoaderComponent_GetPoints(self, shapeIdx, pathIdx, handle.AddrOfPinnedObject(), maxPoints);
                // The count is clamped to 0..maxPoints: a count of 5000 with a maxPoints of 4096
                // gives 4096 points, and a negative count gives an empty list.
                return new List<Vector2>(points).GetRange(0, Math.Max(0, Math.Min(count, maxPoints)));
            }
            finally
            {
                // Unpins the buffer even if the native call throws.
                handle.Free();
            }
        }

        #region INativeReference implementation
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { return self; } }

        protected event Action Disposing
        {
            add { disposingAction += value; }
            remove { disposingAction -= value; }
        }

        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        void CloseHandle()
        {
            if (disposed)
                return;
            disposingAction?.Invoke();
            disposed = true;
            // The native object is destroyed only when this wrapper owns it and it exists.
            if (autoDestroy && self != IntPtr.Zero)
                SvgLoaderComponent_Destruct(self);
            self = IntPtr.Zero;
        }

        void IDisposable.Dispose() { Dispose(); }

        public void Dispose() { Dispose2(true); GC.SuppressFinalize(this); }

        /// <summary>
        /// Overrides can add cleanup, but CloseHandle is what releases the native object.
        /// </summary>
        protected virtual void Dispose2(bool disposing) { CloseHandle(); }

        protected virtual void ConstructNative() { InitSelf(SvgLoaderComponent_Construct()); }

        public void Init(IntPtr xmlData)
        {
            SvgLoaderComponent_Init(self, xmlData);
        }

        public void Kill()
        {
            if (self != IntPtr.Zero)
                SvgLoaderComponent_Kill(self);
        }
        #endregion
    }
}
