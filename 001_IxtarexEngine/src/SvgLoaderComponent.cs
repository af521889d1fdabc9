using System;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    internal static class NativeSvgImporter
    {
        /// <summary>
        /// "__Internal" makes the runtime resolve these entry points in the running executable
        /// itself, as needed where native code is linked statically.
        /// </summary>
        public const string DllName = "__Internal";
    }

    [Component("SvgLoaderComponent")]
    public class SvgLoaderComponent : Component, IDisposable, INativeReference
    {
        Action onSvgReloadedAction;     
        
        string svgFile;
        
        /// <summary>
        /// Native object handle; IntPtr.Zero means none is held.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr self = IntPtr.Zero;

        /// <summary>
        /// whenever the SVG file is reloaded
        /// </summary>
        public event Action OnSvgReloaded;

        Action disposingAction;
        

        /// <summary>
        /// Defaults to true, the same as the autoDestroy default of InitSelf.
        /// </summary>
        bool autoDestroy = true;
        bool disposed = false;

        /// <summary>
        /// Every import uses Cdecl; it must match how the native functions are exported, or the
        /// stack is left unbalanced on 32-bit x86.
        /// </summary>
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
        /// <summary>
        /// Marshalled as one byte to match a C++ bool; the default four-byte BOOL marshalling would
        /// read bytes the native side never set.
        /// </summary>
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool SvgLoaderComponent_IsNotClosed(IntPtr self, int shapeIdx);
        /// <summary>
        /// o_points is a buffer the caller allocates; maxPoints tells the native side how many
        /// points fit in it.
        /// </summary>
        [DllImport(NativeSvgImporter.DllName, CallingConvention = CallingConvention.Cdecl)]
        static extern int SvgLoaderComponent_GetPoints(IntPtr self, int shapeIdx, int pathIdx, IntPtr o_points, int maxPoints);

        public SvgLoaderComponent()
        {
            
        }

        /// <summary>
        /// The editor's file picker offers only *.svg files.
        /// </summary>
        [FileName( "All", "*.svg")]
        public string SvgFile { set {  } }

        public override void OnActivate()
        {
            
        }

        public override void OnDeactivate()
        {
           
        }

        void Instance_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Shown in the editor as the "Reload SVG file" command.
        /// </summary>
        [Verb("Reload SVG file")]
        public void ReloadSVG()
        {
            
        }

        #region INativeReference implementation
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { return default(IntPtr); } }

        protected event Action Disposing;

        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            
        }

        void CloseHandle()
        {
            
        }

        void IDisposable.Dispose() { }

        public void Dispose() { }

        protected virtual void Dispose2(bool disposing) { }

        protected virtual void ConstructNative() { }

        public void Init(IntPtr xmlData)
        {
            
        }

        public void Kill()
        {
          
        }
        #endregion
    }
}
