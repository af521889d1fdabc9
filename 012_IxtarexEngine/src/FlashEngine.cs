/*
 * Wraps one native Flash player engine behind a managed singleton. Most members forward the native
 * handle in self, plus their arguments, to a matching native function bound from __Internal.
 * Initialize creates the instance lazily, and EnsureInitialized builds the native object the first
 * time it is needed. Dispose first runs the Disposing subscribers, including
 * FlashEngine_Disposing, which drains the deferred-disposal queue; only then does it destruct the
 * native object. The class also keeps managed bookkeeping: registered native objects with weak
 * references to their owners, loaded SWF files keyed by file name, weakly held timers updated each
 * frame, and bitmap data waiting for a pixel upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using static Ixtarex.Engine.Native;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class FlashEngine : IDisposable, INativeReference
    {
        #region Native Reference
        /// <summary>
        /// Native engine pointer, IntPtr.Zero until ConstructNative or InitSelf sets it. Every
        /// instance native call below passes it as the first argument.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Backing delegate for Disposing. Dispose2 invokes it before the native object is
        /// destructed.
        /// </summary>
        private Action disposingHandler;

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.self;
            }
        }
        
        /// <summary>
        /// Read only by CloseHandle. When false, CloseHandle leaves the native object alone.
        /// </summary>
        private bool autoDestroy = true;
        /// <summary>
        /// Guards Dispose2 so the subscribers and FlashEngine_Destruct run at most once per
        /// successful dispose.
        /// </summary>
        private bool disposed;
        
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.disposingHandler += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.disposingHandler -= value; }
        }
        
        /// <summary>
        /// Adopts an existing native pointer instead of constructing one. autoDestroy then decides
        /// whether CloseHandle may dispose it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Disposes only when auto-destroy is on and a native handle is present; otherwise it does
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (this.autoDestroy && this.self != IntPtr.Zero)
                Dispose();
        }

        //Implement IDisposable.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs the real teardown in Dispose2, then tells the runtime not to run a finalizer for
        /// this object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_Destruct(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (!this.disposed)
            {
                // Subscribers run while the native handle is still valid, so they can still reach
                // native state. FlashEngine_Disposing, attached in the constructor, is one of
                // them.
                if (this.disposingHandler != null)
                    this.disposingHandler();

                FlashEngine_Destruct(this.self);

                // Set only after both steps. If a subscriber or the native destruct throws,
                // disposed stays false and a later Dispose runs the whole sequence again.
                this.disposed = true;
            }
        }
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr FlashEngine_Construct();

        /// <summary>
        /// Called by EnsureInitialized only while self is IntPtr.Zero, so a subclass override is
        /// reached through the same lazy path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {   
            this.self = FlashEngine_Construct();
        }
        #endregion Native Reference
        
        /// <summary>
        /// Singleton slot filled by Initialize. Instance returns null until Initialize has run
        /// once.
        /// </summary>
        private static FlashEngine instance;
        
        public static FlashEngine Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return instance; } }

        /// <summary>
        /// The engine, made and initialized by the first UI root that needs it.
        /// </summary>
        internal static FlashEngine Initialize()
        {
            // Creates the engine on first use. EnsureInitialized runs on every call, so a native
            // object is built even if the instance already existed with a zero handle.
            if (instance == null)
                instance = new FlashEngine();
            instance.EnsureInitialized();
            return instance;
        }
        
        /// <summary>
        /// Backing delegate for ObjectCreated, read once per OnObjectCreated call.
        /// </summary>
        private EventHandler objectCreatedHandler;
        
        public event EventHandler ObjectCreated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.objectCreatedHandler += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.objectCreatedHandler -= value; }
        }
        
        private SWFFile defaultSWFFile;
        
        /// <summary>
        /// Set by GetFile for the first file loaded while no default exists, and cleared by
        /// UnregisterFile when that file is unregistered.
        /// </summary>
        public SWFFile DefaultSWFFile { [MethodImpl(MethodImplOptions.NoInlining)] private set { this.defaultSWFFile = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.defaultSWFFile; } }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetDefaultFile_private(IntPtr self, IntPtr file);
        /// <summary>
        /// Passes a native file pointer to the engine. UnregisterFile passes IntPtr.Zero to clear
        /// the native default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetDefaultFile_private(IntPtr file)
        {
            FlashEngine_SetDefaultFile_private(this.self, file);
        }

        ////////////////////////////////////////////////////
        /// Mask Operation
        ////////////////////////////////////////////////////
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_BeginSubmitMask(IntPtr self, IntPtr renderHandler);
        /// <summary>
        /// Each mask, blend and filter call in this section only forwards the engine handle and its
        /// arguments to the native function of the same name; the managed side keeps no state
        /// between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginSubmitMask(IntPtr renderHandler)
        {
            FlashEngine_BeginSubmitMask(this.self, renderHandler);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_EndSubmitMask(IntPtr self, IntPtr renderHandler);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndSubmitMask(IntPtr renderHandler)
        {
            FlashEngine_EndSubmitMask(this.self, renderHandler);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_DisableMask(IntPtr self, IntPtr renderHandler);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisableMask(IntPtr renderHandler)
        {
            FlashEngine_DisableMask(this.self, renderHandler);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetBlendMode(IntPtr self, IntPtr renderHandler, int blendMode);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBlendMode(IntPtr renderHandler, int blendMode)
        {
            FlashEngine_SetBlendMode(this.self, renderHandler, blendMode);
        }

        ////////////////////////////////////////////////////
        /// Filter Operation
        ////////////////////////////////////////////////////
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_AddFilter(IntPtr self, IntPtr renderHandler, IntPtr fParams, IntPtr bParams, int Id);
        /// <summary>
        /// fParams and bParams are raw pointers passed through unchanged. The caller owns that
        /// memory and must keep it valid at least for the duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddFilter(IntPtr renderHandler, IntPtr fParams, IntPtr bParams, int Id)
        {
            FlashEngine_AddFilter(this.self, renderHandler, fParams, bParams, Id);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_BeginFilter(IntPtr self, IntPtr renderHandler, float x, float y, float width, float height);
        /// <summary>
        /// BeginFilter and EndFilter take the same x, y, width and height rectangle arguments and
        /// forward them as floats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginFilter(IntPtr renderHandler, float x, float y, float width, float height)
        {
            FlashEngine_BeginFilter(this.self, renderHandler, x, y, width, height);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_EndFilter(IntPtr self, IntPtr renderHandler, float x, float y, float width, float height);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndFilter(IntPtr renderHandler, float x, float y, float width, float height)
        {
            FlashEngine_EndFilter(this.self, renderHandler, x, y, width, height);
        }
        
        ////////////////////////////////////////////////////
        /// DisplayList Operation
        ////////////////////////////////////////////////////
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr FlashEngine_CreateDisplayContext(IntPtr self);
        /// <summary>
        /// Returns a native context handle owned by the caller, which is expected to hand it back
        /// through ReleaseDisplayContext.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr CreateDisplayContext()
        {
            return FlashEngine_CreateDisplayContext(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseDisplayContext(IntPtr dc)
        {
            FlashEngine_ReleaseDisplayContext(this.self, dc);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_ReleaseDisplayContext(IntPtr self, IntPtr dc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetDisplayContext(IntPtr self, IntPtr dc);
        /// <summary>
        /// Forwards the given context handle to the native engine; no managed copy of it is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplayContext(IntPtr dc)
        {
            FlashEngine_SetDisplayContext(this.self, dc);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_ExecuteTargetDisplayLists(IntPtr self, IntPtr dc);
        /// <summary>
        /// ExecuteTargetDisplayLists and ExecuteDisplayLists both forward the same context handle
        /// to different native entry points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteTargetDisplayLists(IntPtr dc)
        {
            FlashEngine_ExecuteTargetDisplayLists(this.self, dc);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_ExecuteDisplayLists(IntPtr self, IntPtr dc);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteDisplayLists(IntPtr dc)
        {
            FlashEngine_ExecuteDisplayLists(this.self, dc);
        }

        ////////////////////////////////////////////////////
        /// CommandList Operation
        ////////////////////////////////////////////////////
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr FlashEngine_CreateCommandList(IntPtr debugName);
        /// <summary>
        /// Static: it does not use the engine handle, so it works before Initialize. The native
        /// string made from debugName is freed in the finally block even if the native call throws.
        /// The native side therefore gets a pointer that is only valid during the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr CreateCommandList(string debugName)
        {
            IntPtr name = StringMarshaler.Instance.ConvertManagedToNative(debugName);
            try
            {
                return FlashEngine_CreateCommandList(name);
            }
            finally
            {
                StringMarshaler.Instance.CleanUpNativeData(name);
            }
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetCommandList(IntPtr cmdListHandle);
        /// <summary>
        /// This and the following command-list calls are static and forward only the list handle,
        /// so they do not depend on the engine instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCommandList(IntPtr cmdListHandle)
        {
            FlashEngine_SetCommandList(cmdListHandle);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_ExecuteCommandList(IntPtr cmdListHandle);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExecuteCommandList(IntPtr cmdListHandle)
        {
            FlashEngine_ExecuteCommandList(cmdListHandle);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_RecycleCommandList(IntPtr cmdListHandle);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecycleCommandList(IntPtr cmdListHandle)
        {
            FlashEngine_RecycleCommandList(cmdListHandle);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_DestroyCommandList(IntPtr cmdListHandle);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DestroyCommandList(IntPtr cmdListHandle)
        {
            FlashEngine_DestroyCommandList(cmdListHandle);
        }
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float FlashEngine_GetFontMaxScale(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetFontMaxScale(IntPtr self, float maxScale);
        /// <summary>
        /// Forwards the value unchanged; no range check is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFontMaxScale(float maxScale)
        {
            FlashEngine_SetFontMaxScale(this.self, maxScale);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetFontScale(IntPtr self, float maxScale);
        /// <summary>
        /// Forwards the float unchanged to the native font-scale setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFontScale(float maxScale)
        {
            FlashEngine_SetFontScale(this.self, maxScale);
        }
        
        //////////////////////////
        //Texture caches
        //////////////////////////
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_GetGlyphTextureCacheSize(IntPtr self, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetGlyphTextureCacheSize(IntPtr self, IntPtr size);
        /// <summary>
        /// The Vector2 is marshaled to an unmanaged pointer for the call. The using block disposes
        /// the object MarshalObjToPointer returns as soon as the native call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGlyphTextureCacheSize(Vector2 size)
        {
            using (MarshalingUtils.MarshalObjToPointer(size, out var ptr))
                FlashEngine_SetGlyphTextureCacheSize(this.self, ptr);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_GetBitmapTextureCacheSize(IntPtr self, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetBitmapTextureCacheSize(IntPtr self, IntPtr size);
        /// <summary>
        /// Same marshaling pattern as SetGlyphTextureCacheSize, aimed at the bitmap texture cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBitmapTextureCacheSize(Vector2 size)
        {
            using (MarshalingUtils.MarshalObjToPointer(size, out var ptr))
                FlashEngine_SetBitmapTextureCacheSize(this.self, ptr);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr FlashEngine_GetMainRenderHandler();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void FlashEngine_SetPostProcessTextureLifespan(uint frames);
        /// <summary>
        /// Static and internal; passes a frame count as an unsigned integer straight to native
        /// code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPostProcessTextureLifespan(uint frames)
        {
            FlashEngine_SetPostProcessTextureLifespan(frames);
        }
        
        /// <summary>
        /// Pairs a loaded SWFFile with a class map. AddFile always creates that map empty.
        /// </summary>
        private class SWFEntry
        {
            public Dictionary<string, CharacterDefinition> classMap;
            public SWFFile swfFile;
        }
        
        private partial struct NativeObjectEntry : IEquatable<NativeObjectEntry>
        {
            /// <summary>
            /// The registered object itself. GarbageNativeObjects casts it to NativeObject and
            /// reads Alive.
            /// </summary>
            public IDisposable key;
            /// <summary>
            /// Weak reference to the owner, so the registry does not keep owners alive.
            /// </summary>
            public WeakReference val;

            /// <summary>
            /// Compares both fields by reference. Each registration makes a new WeakReference, so
            /// two entries for the same object and owner still compare unequal.
            /// </summary>
            public bool Equals(NativeObjectEntry other)
            {
                return key == other.key && val == other.val;
            }
        }
        
        /// <summary>
        /// Growable array with a caller-chosen growth step. Clear with a predicate compacts the
        /// kept items in place and preserves their order.
        /// </summary>
        private class DynamicArray<T>
        {
            /// <summary>
            /// Takes the current capacity and returns how many slots to add. Zero or less adds
            /// none.
            /// </summary>
            public delegate int ResizeFunc(int currentCapacity);
            
            private T[] data;
            private int itemCount;
            private ResizeFunc resizeFunc;

            public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.itemCount; } }
            /// <summary>
            /// Reads the backing array directly and checks only against capacity, not Count.
            /// Indices from Count up to capacity return leftover or default values.
            /// </summary>
            public T this[int index] { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.data[index]; } }
            
            /// <summary>
            /// Hidden so every instance gets a backing array and a resize function.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private DynamicArray()
            {
            }

            /// <summary>
            /// With capacity 0, the first Add works only if the resize function returns a positive
            /// number.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DynamicArray(int capacity, ResizeFunc f)
            {
                this.data = new T[capacity];
                this.resizeFunc = f;
                this.itemCount = 0;
            }

            /// <summary>
            /// Grows by the amount the resize function returns. With the engine's x =&gt; 64,
            /// capacity goes 64, 128, 192. If the function returns zero or less, the array stays
            /// full and Add's write then throws IndexOutOfRangeException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Resize()
            {
                var spare = this.resizeFunc(this.data.Length);
                if (spare <= 0)
                    return;
                
                // This local is the old capacity. It equals the field's count because Add calls
                // Resize only when the array is full.
                var itemCount = this.data.Length;
                var newItemCount =  itemCount + spare;
                var newItems = new T[newItemCount];
                
                Array.Copy(this.data, newItems, itemCount);
                this.data = newItems;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Add(T item)
            {                
                // Full when every slot holds an item; only then is Resize consulted.
                if (this.data.Length == this.itemCount)
                {
                    this.Resize();
                }
                
                this.data[this.itemCount] = item;
                this.itemCount++;
            }

            /// <summary>
            /// With no predicate, the count simply drops to zero. Otherwise items for which the
            /// predicate returns true are removed and the rest shift left. Example: [A, B, C, D]
            /// with B removed becomes [A, C, D] with count 3. Slots past the new count keep their
            /// old references until they are overwritten.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Clear(Predicate<T> clearItemFunc = null)
            {
                var targetIndex = 0;
                if (clearItemFunc != null)
                {
                    for (var srcIndex = 0; srcIndex < this.itemCount; srcIndex++)
                    {
                        if (clearItemFunc(this.data[srcIndex]))
                            continue;

                        this.data[targetIndex++] = this.data[srcIndex];
                    }
                }

                this.itemCount = targetIndex;
            }
        }

        /// <summary>
        /// Registry of native objects with weak owner references, appended by RegisterNativeObject
        /// and pruned by GarbageNativeObjects.
        /// </summary>
        private DynamicArray<NativeObjectEntry> nativeObjects;
        /// <summary>
        /// Counter bumped on each Stage registration, starting from zero.
        /// </summary>
        private int nativeObjectsIndex;
        /// <summary>
        /// Objects whose disposal is postponed; FlashEngine_Disposing drains it. Duplicates are
        /// allowed, and an object added twice is disposed twice.
        /// </summary>
        private List<IDisposable> disposedNativeObject ;
        
        /// <summary>
        /// A set, so a bitmap marked dirty several times before processing is uploaded once.
        /// </summary>
        private HashSet<BitmapData> dirtyBitmapDatas;
        
        /// <summary>
        /// Weak references, so a timer dropped everywhere else can be collected; UpdateActiveTimers
        /// then removes its slot.
        /// </summary>
        private List<WeakReference<Timer>> activeTimers;
        
        /// <summary>
        /// Private so the only way in is Initialize. It subscribes its own cleanup to Disposing, so
        /// the cleanup runs inside Dispose2 before the native destruct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FlashEngine()
        {
            this.swfFiles = new Dictionary<string, SWFEntry>();
            this.nativeObjects = new DynamicArray<NativeObjectEntry>(64, x => 64);
            this.nativeObjectsIndex = 0;
            this.disposedNativeObject = new List<IDisposable>();
            this.Disposing += this.FlashEngine_Disposing;
            
            this.dirtyBitmapDatas = new HashSet<BitmapData>();
            
            this.activeTimers = new List<WeakReference<Timer>>();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FlashEngine_Disposing()
        {
            // Unsubscribing first keeps any later invocation of disposingHandler from calling
            // back into this method.
            this.Disposing -= this.FlashEngine_Disposing;

            // Prunes dead entries from the registry before the deferred queue is drained.
            this.GarbageNativeObjects();

            // Self is set to IntPtr.Zero before Dispose, so each deferred NativeObject is disposed
            // with no native handle attached.
            if (this.disposedNativeObject != null && this.disposedNativeObject.Count > 0)
            {
                foreach (var o in this.disposedNativeObject)
                {
                    if (o is NativeObject n)
                        n.Self = IntPtr.Zero;
                    
                    o.Dispose();
                }

                this.disposedNativeObject.Clear();
            }

            // Delegates are immutable, so the invocation already in progress in Dispose2 still
            // reaches every subscriber that was attached. Nulling only drops them for any later
            // invocation.
            if (this.disposingHandler != null)
            {
                this.disposingHandler = null;
            }
        }

        /// <summary>
        /// Repeated calls do nothing once self is non-zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnsureInitialized()
        {
            // The native player is made once, the first time the engine is needed.
            if (this.self == IntPtr.Zero)
                this.ConstructNative();
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe during the call cannot null it
        /// midway. An exception from a subscriber is logged, not rethrown, but it does stop the
        /// remaining subscribers of that multicast call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnObjectCreated(object source)
        {
            var handler = this.objectCreatedHandler;
            if (handler != null)
            {
                try
                {
                    handler(source, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    Log.Error("Flash", "Error occurred in ObjectCreated", ex: ex);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterNativeObject(IDisposable nativeObject, object owner)
        {
            // Only a Stage registration prunes the registry and advances the counter; other
            // objects are just appended.
            if (nativeObject is Ixtarex.Engine.UI.Flash.Display.Stage)
            {
                this.GarbageNativeObjects();

                // The unary plus has no effect. Starting from zero, the incremented counter is
                // zero or less only after it passes int.MaxValue and wraps to int.MinValue in the
                // default unchecked context. From then on, each Stage registration stamps the
                // current counter on every live owner, until the counter climbs past zero again. A
                // live owner that is not a NativeObject throws.
                if (+(++this.nativeObjectsIndex) <= 0)
                {
                    for (var i = 0; i < this.nativeObjects.Count; ++i)
                    {
                        var it = this.nativeObjects[i].val.Target;
                        if (it != null)
                        {
                            var o = it as NativeObject;
                            if (o != null)
                                o.ReferenceIndex = this.nativeObjectsIndex;
                            else
                                throw new Exception("UNEXPECTED BEHAVIOUR!");
                        }
                    }
                }
            }

            // A Graphics object gets its render handle built at registration, before its entry is
            // added.
            if (nativeObject is Ixtarex.Engine.UI.Flash.Display.Graphics g)
                g.ConstructRenderHandle();
            
            // Every object gets an entry, Stage included. The owner is held only weakly.
            this.nativeObjects.Add(new NativeObjectEntry
            {
                key = nativeObject,
                val = new WeakReference(owner),
            });
        }
        
        /// <summary>
        /// Graphics is tested first, so it is always deferred, even if it is also a NativeObject.
        /// Other NativeObjects are destroyed now, and any other IDisposable is disposed now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeNativeObject(IDisposable nativeObject)
        {
            if (nativeObject is Ixtarex.Engine.UI.Flash.Display.Graphics)
                this.DisposeNativeObjectDeferred(nativeObject);
            else if (nativeObject is NativeObject o)
                o.Destroy();
            else
                nativeObject.Dispose();
        }
        
        /// <summary>
        /// Only queues the object; FlashEngine_Disposing disposes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeNativeObjectDeferred(IDisposable nativeObject)
        {
            this.disposedNativeObject.Add(nativeObject);
        }
        
        /// <summary>
        /// Removes entries whose key reports not Alive. The weak owner reference is not consulted.
        /// Every key is cast to NativeObject, so a key of any other type makes this throw
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GarbageNativeObjects()
        {
            this.nativeObjects.Clear(x => !((NativeObject)x.key).Alive);
        }
        
        /// <summary>
        /// Removes the cache entry only when swfFile.filename matches the exact key GetFile used.
        /// If the file is the default, the default is cleared both on the managed property and in
        /// the native engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnregisterFile(SWFFile swfFile)
        {
            var fname = swfFile.filename;
            if (fname != null)
                this.swfFiles.Remove(fname);

            var defaultFile = this.DefaultSWFFile;
            if (defaultFile == swfFile)
            {
                this.DefaultSWFFile = null;
                this.SetDefaultFile_private(IntPtr.Zero);
            }
        }

        /// <summary>
        /// Loads a movie by its first three bytes. FWS goes to new SWFFile by path. CWS treats the
        /// whole file as an archive. ZWS requires FWS at byte 23 and treats the bytes from 23
        /// onward as the archive. Any other signature is loaded by path, and a file under three
        /// bytes throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFile(string fileName, out SWFFile swfFile)
        {
            var file = new FileInfo(fileName);
            var isCompressed = false;
            
            // Check format
            using (var fileStream = file.OpenRead())
            {
                const int ofsSWF = 0;
                const int ofsZWS = 0;
                const int ofsSWC = 23;
                
                var ofsToHeader = ofsSWC;
                
                if (fileStream.Length < 3)
                    throw new InvalidOperationException("No or invalid file format!");

                var header = new byte[3];
                fileStream.Read(header, 0, 3);

                // A signature other than FWS, CWS or ZWS is not rejected here. It leaves
                // isCompressed false and falls through to loading the file by name.
                if (header[0] == 'F' && header[1] == 'W' && header[2] == 'S')
                    ofsToHeader = ofsSWF;
                else if (header[0] == 'C' && header[1] == 'W' && header[2] == 'S')
                {
                    ofsToHeader = ofsZWS;
                    isCompressed = true;
                }
                else if (header[0] == 'Z' && header[1] == 'W' && header[2] == 'S')
                {
                    fileStream.Position = ofsSWC;
                    fileStream.Read(header, 0, 3);
                    if (header[0] == 'F' && header[1] == 'W' && header[2] == 'S')
                        ofsToHeader = ofsSWC;
                    else
                        throw new InvalidOperationException("No or invalid file format!");
                    isCompressed = true;
                }

                if (isCompressed)
                {
                    // The archive bytes from ofsToHeader to the end are copied into memory before
                    // ZipArchive reads them.
                    using (var compressedFileStream = new MemoryStream((int)(fileStream.Length - ofsToHeader)))
                    {
                        fileStream.Position = ofsToHeader;
                        fileStream.CopyTo(compressedFileStream);

                        compressedFileStream.Position = 0;
                        using (var archive = new ZipArchive(compressedFileStream, ZipArchiveMode.Read))
                        {
                            if (!archive.ReadFormatHint(out var hdbuf))
                                throw new InvalidOperationException("No or invalid file format!");

                            // The format hint chooses where the unpacked data begins: offset 0
                            // when it starts with FWS, otherwise 23.
                            ofsToHeader = (hdbuf[0] == 'F' && hdbuf[1] == 'W' && hdbuf[2] == 'S') ? ofsSWF : ofsSWC;

                            // GetEntry returns null when the archive has no entry by that name, so
                            // Open then throws NullReferenceException.
                            var uncompressedEntry = archive.GetEntry("uncompressed");
                            using (var uncompressedFileStreamRaw = uncompressedEntry.Open())
                            using (var uncompressedMemoryStream =
                                new MemoryStream((int)(ofsToHeader + uncompressedEntry.Length)))
                            {
                                // With offset 23, writing starts past the stream's end, and
                                // MemoryStream zero-fills the gap. Example: an entry of 1000 bytes
                                // gives a 1023-byte stream whose first 23 bytes are zero.
                                if (ofsToHeader != ofsSWF)
                                    uncompressedMemoryStream.Position = ofsToHeader;
                                
                                uncompressedFileStreamRaw.CopyTo(uncompressedMemoryStream);

                                uncompressedMemoryStream.Position = 0;
                                swfFile = SWFFile.FromRawData(uncompressedMemoryStream, IntPtr.Zero);
                            }
                        }
                    }
                }
                else
                {
                    swfFile = new SWFFile(fileName);
                }
                
                // Registered under the name passed in, even for unpacked data. Dictionary.Add
                // throws on a duplicate name, which GetFile avoids by checking the cache first.
                this.swfFiles.Add(fileName, new SWFEntry
                {
                    swfFile = swfFile,
                    classMap = new Dictionary<string, CharacterDefinition>(),
                });
            }
        }

        /// <summary>
        /// Keyed by the file-name string exactly as given, so two spellings of the same path are
        /// loaded and cached separately.
        /// </summary>
        private Dictionary<string, SWFEntry> swfFiles;

        /// <summary>
        /// The movie of the file, loaded on first request; the first one loaded becomes the default
        /// file. A missing file throws FileNotFoundException.
        /// </summary>
        internal SWFFile GetFile(string fileName)
        {
            if (this.swfFiles.TryGetValue(fileName, out var entry))
                return entry.swfFile;

            this.AddFile(fileName, out var swfFile);
            // The default is set only while none exists. After UnregisterFile clears it, the next
            // newly loaded file becomes the default, while cached files returned above do not.
            if (this.DefaultSWFFile == null)
                this.DefaultSWFFile = swfFile;
            return swfFile;
        }
        
        /// <summary>
        /// Held weakly, so registration alone does not keep the timer alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RegisterTimer(Timer t)
        {
            this.activeTimers.Add(new WeakReference<Timer>(t));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateActiveTimers(Time deltaTime)
        {
            // Count is re-read on each pass, so a timer registered during an Update is visited in
            // the same pass.
            for (var i = 0; i < this.activeTimers.Count; i++)
            {
                if (this.activeTimers[i].TryGetTarget(out var timer))
                {
                    timer.Update(deltaTime);
                }
                else
                {
                    // clear all expired references...
                    this.activeTimers.RemoveAt(i--);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void QueueDirtyBitmapData(BitmapData bitmapData)
        {
            // Adding a bitmap already in the set changes nothing.
            this.dirtyBitmapDatas.Add(bitmapData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveDirtyBitmapData(BitmapData bitmapData)
        {
            this.dirtyBitmapDatas.Remove(bitmapData);
        }

        /// <summary>
        /// Uploads each queued bitmap, then empties the set. If an upload throws, the clear is
        /// skipped and every bitmap stays queued. Changing the set from inside UploadPixelData
        /// would invalidate the enumeration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ProcessDirtyBitmapData()
        {
            // update is O(n);
            foreach (var bitmapData in this.dirtyBitmapDatas)
            {
                bitmapData.UploadPixelData();
            }
            this.dirtyBitmapDatas.Clear();
        }
    }
}
