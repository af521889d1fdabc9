/*
 * Holds the managed side of a run-time mesh batcher. It exposes a label and content-kind setting,
 * debugging counters, and native entry points for baking, tinting, counters, owner and bindings.
 * Each entry point works on the native object held in self. Mesh components are grouped by
 * render-layer array and split into a static set and a moving set, with array forms and a removal
 * set kept beside them. The attributes tie it to BatchSystemComponent and leave it out in headless
 * mode. InitSelf stores the native pointer, and Dispose destroys it at most once when autoDestroy
 * is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ixtarex.Util;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// This is a Component that will batch all Game Object that match its label. 
    /// </summary>
    [Component("Graphics/Batching/Run-Time Batcher", false)]
    [KeepInHeadlessMode(false)]
    [RequiredSystem(typeof(BatchSystemComponent))]
    [HelpURL("https://docs.example/display/PHANTOM/Run+Time+Batching")]
    public class RunTimeBatcherComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        // Input
        private Dictionary<int[], Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>>> MeshComponentsByRenderLayers; // <layerID, <batchStaticComponents, batchMovingComponents>>
        /// <summary>
        /// Array form of the dictionary above: each entry pairs a render-layer array with static
        /// and moving mesh arrays, in the same tuple order. The dictionary's int[] keys compare by
        /// reference, so two arrays with equal contents make separate entries.
        /// </summary>
        private Tuple<int[], Tuple<MeshComponent[], MeshComponent[]>>[] BakedMeshComponentsByRenderLayers;

        /// <summary>
        /// Components waiting to leave their batches; the array below holds the same kind of data
        /// in array form.
        /// </summary>
        private HashSet<MeshComponent> MeshComponentsToRemove;
        private MeshComponent[] BakedMeshComponentsToRemove;

        private bool dirty;

        private bool Dirty { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        private bool askTint;

        private bool AskTint { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        private string label;

        /// <summary>
        /// Fixed suits objects that are never animated or transformed; Animable covers everything
        /// else.
        /// </summary>
        public enum BatchContent
        {
            Fixed,
            Animable
        }

        [Choice("Labels", Editable = true)]
        [Description("Batch all Game Object that match this Label.")]
        public string Label { [MethodImpl(MethodImplOptions.NoInlining)]set { label = value; } }

        [Ixtarex.Templates.TemplateIgnore(true)]
        private Dictionary<String, String> Labels { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        private BatchContent content;

        [Description("If all game objects in this batch are not animated or transformed, choose Fixed. In case of doubt, choose Animatable.")]
        public BatchContent Content { [MethodImpl(MethodImplOptions.NoInlining)]set { content = value; } }

        [Description("Show batches by tinting all batches with a different color. NOTE: Due to the current implementation, multiple batches may share the same color.")]
        [Category("Debugging")]
        public bool ShowBatch { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        /// <summary>
        /// Browsable(false) hides the standard and shadow breakdowns from the property grid, while
        /// BatchCount and VRAMUsage below stay visible as totals.
        /// </summary>
        [Description("The number of batch that doesn't cast shadow.")]
        [Browsable(false), Category("Debugging")]
        public int StandardBatchCount { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [Description("The number of batch that are shadow caster.")]
        [Category("Debugging"), Browsable(false)]
        public int ShadowBatchCount { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [Browsable(true)]
        [Description("The number of batch in this batcher.")]
        [Category("Debugging")]
        public int BatchCount { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [Browsable(false)]
        [Description("The video memory used for batches that doesn't cast shadow.")]
        [Category("Debugging")]
        public string StandardVRAMUsage { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [Description("The video memory used for batches that are shadow casters.")]
        [Category("Debugging"), Browsable(false)]
        public string ShadowVRAMUsage { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [Browsable(true)]
        [Description("The video memory used by this batcher.")]
        [Category("Debugging")]
        public string VRAMUsage { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        // Debugging
        [Category("Debugging")]
        [Browsable(true)]
        [Description("Force the batcher to bake batches.")]
        [Verb(ShowInContext = true)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceBake()
        {
        }

        /// <summary>
        /// Calls nothing, so self stays IntPtr.Zero until InitSelf is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeBatcherComponent()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }

		/// <summary>
		/// The overloads take a whole game object or a single component, each with a matching
		/// Remove.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(GameObject go)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(GameObject go)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Component component)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Component component)
        {
        }

        #region INativeReference (for RunTimeBatcherComponent)
        /// <summary>
        /// An Int32[] reaches native code as a pointer to its first element, so its length travels
        /// in renderLayerCount. meshComponentsHandle is a raw pointer whose element count is passed
        /// in meshComponentsCount. castShadow selects shadow-caster batches, which are counted
        /// apart from standard ones.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void RunTimeBatcherComponent_Bake_private(IntPtr self,
                                                                        Int32 renderLayerCount,
                                                                        Int32[] renderLayers,
                                                                        Int32 meshComponentsCount,
                                                                        IntPtr meshComponentsHandle,
                                                                        Int32 bufferCount,
                                                                        bool castShadow);

        /// <summary>
        /// Destroys the native object at the given pointer; in this class it is called only from
        /// CloseHandle.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void RunTimeBatcherComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr RunTimeBatcherComponent_Construct();

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Bake_private(Int32 renderLayerCount, Int32[] renderLayers, Int32 meshComponentsCount, IntPtr meshComponentsHandle, Int32 bufferCount, bool castShadow)
        {
            RunTimeBatcherComponent_Bake_private(this.self, renderLayerCount, renderLayers, meshComponentsCount, meshComponentsHandle, bufferCount, castShadow);
        }

        #region Handle

        #region INativeReference

        #region Properties

        /// <summary>
        /// Explicit implementation, reachable only through an INativeReference reference; it hands
        /// out the raw pointer without any check.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)]get { return self; } }

        /// <summary>
        /// Raised from CloseHandle just before the native object is destroyed, while self is still
        /// valid.
        /// </summary>
        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)]add { disposing += value; } [MethodImpl(MethodImplOptions.NoInlining)]remove { disposing -= value; } }

        #endregion Properties

        /// <summary>
        /// IntPtr.Zero means no native object has been set or it has already been destroyed;
        /// CloseHandle tests exactly this.
        /// </summary>
        [TemplateIgnore(true)]
        protected IntPtr self;

        private Action disposing;

        /// <summary>
        /// False until InitSelf sets it, and while it is false Dispose never destroys the native
        /// object.
        /// </summary>
        private bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Zeroing self after the destructor makes a second call a no-op; disposed is set first
            // so Dispose will not run again.
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                RunTimeBatcherComponent_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        private bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Runs only once and only for objects that own their native pointer;
            // GC.SuppressFinalize follows only a real disposal.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        #endregion INativeReference

        #endregion Handle

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Native Interface

        /// <summary>
        /// Each counter getter reads from the native object at self. The VRAM getters return int,
        /// while the matching properties are strings.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int RunTimeBatcherComponent_GetStandardBatchCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int RunTimeBatcherComponent_GetStandardVRAMUsage_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int RunTimeBatcherComponent_GetShadowBatchCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int RunTimeBatcherComponent_GetShadowVRAMUsage_private(IntPtr self);

        #endregion

        #region Tint

        /// <summary>
        /// MarshalAs U1 sends the bool as one byte rather than the default four-byte BOOL, and the
        /// getter below reads its result the same way.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void RunTimeBatcherComponent_SetTintBatch_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool RunTimeBatcherComponent_GetTintBatch_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// Takes a count and a raw pointer to that many mesh component handles, in the same
        /// count-and-pointer form as the bake call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void RunTimeBatcherComponent_ResetBindings_private(IntPtr self, int meshComponentCount, IntPtr meshComponentHandles);

        #endregion

        #region IFastAccess

        protected IntPtr Owner_private { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        protected bool TintBatch_private { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        /// <summary>
        /// Forwards self; the caller supplies a handle pointer valid for meshComponentCount
        /// entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResetBindings_private(Int32 meshComponentCount, IntPtr meshComponentHandles)
        {
            RunTimeBatcherComponent_ResetBindings_private(self, meshComponentCount, meshComponentHandles);
        }

        /// <summary>
        /// Takes two native pointers, the batcher's own and the game object's.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void RunTimeBatcherComponent_SetOwner_private(IntPtr self, IntPtr go);

        #endregion
	}
}
