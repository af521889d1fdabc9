/*
 * Wraps a native engine world (the handle in self) in a managed World that owns the game-object
 * tree under Root, its component groups, object pools, level loading and rendering. The
 * constructor must run on a thread whose GameSynchronizationContext is set; it builds the native
 * side, the per-hook component groups, the root object and the world and level components. Each
 * Update(dt) runs the update group, the constant updates, a physics step and the post updates,
 * then the scheduler, and finally completes the NextFrame task. Render flushes the world's native
 * command queue, runs the before-render hooks and draws each culling layer and then the default
 * layer. Native render callbacks come back through static delegates that look the world up by
 * handle in nativeWorlds, which Start fills. Dispose runs World_Disposing to unhook events and
 * tear down groups, caches and pools before the native world is destroyed.
 */
using System;

namespace Ixtarex.Engine
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;


    using Ixtarex.Logs;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;

    [Scriptable]
    public partial class World : IDisposable, INativeReference, IRoutedEventNode
    {
        #region Variables
        [TemplateIgnore(true)]
        private            nint         self;
        /// <summary>
        /// Handlers of the Disposing event. CloseHandle runs them once, while the native handle is
        /// still valid, and then drops them.
        /// </summary>
        private            Action       disposingHandlers;
        /// <summary>
        /// When true, CloseHandle destroys the native world with World_Destruct. InitSelf sets it,
        /// and ConstructNative takes the default of true.
        /// </summary>
        private            bool         autoDestroy;
        /// <summary>
        /// Set at the end of Dispose. Afterwards Stopped turns Update into a no-op, and Stop skips
        /// clearing the tree.
        /// </summary>
        private            bool         disposed;

        /// <summary>
        /// Source behind NextFrame. NextFrameAsync creates it on demand, and CompleteNextFrameTask
        /// takes and completes it at the end of each Update and when the native splash screen
        /// completes.
        /// </summary>
        private            TaskCompletionSource<bool> nextFrameTask;

        private            Action appResumed;
        private            Action appFocusGained;
        private            Action appMinimized;
        private            Action appFocusLost;
        private            string currentLevelPath;
        private            bool   hidden;

        /// <summary>
        /// Context of the thread that built the world. The constructor throws when none is set, and
        /// RenderingSynchronizeContext resumes awaiting code on it.
        /// </summary>
        private readonly   GameSynchronizationContext context;

        /// <summary>
        /// Replaced on every level load; it is one of the two sources linked into
        /// cancellationTokenSource.
        /// </summary>
        private            CancellationTokenSource levelCancellationTokenSource;
        /// <summary>
        /// Linked source of the world's CancellationToken and the current level's token. A new
        /// level load cancels and disposes the previous one first.
        /// </summary>
        private            CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// True between PauseNow and ResumeNow. While it is set, _Update skips the constant
        /// updates, physics and post updates, and further PauseNow calls are ignored.
        /// </summary>
        private            bool                   pauseNow;
        /// <summary>
        /// Components that PauseNow paused. ResumeNow resumes them in the same order and then
        /// clears the list.
        /// </summary>
        private            List<Component>        resumeComponents;
        private            int                    internalPauseCount;
        /// <summary>
        /// Exceptions waiting for ProcessQueuedException, which drains them while holding the
        /// queue's own lock.
        /// </summary>
        private            Queue<Exception>       exceptionQueue = new Queue<Exception>();

        private            bool                   isUpdating;
        private            GameObject             root;
        private            bool                   headless;
        private            bool?                  isServer;
        private            bool                   isCompiling;
        private            bool                   paused;
        private            float                  timeSpeed;
        /// <summary>
        /// Sub-frames run by each ConstantUpdate pass. A value of zero turns off the
        /// constant-update loop in _Update entirely.
        /// </summary>
        private            int                    maxConstantFramesInOneUpdate;
        /// <summary>
        /// Leading sub-frames of each ConstantUpdate pass that run the editor update instead of the
        /// regular update.
        /// </summary>
        private            int                    minConstantFramesInOneUpdate;
        private            bool                   ensureTotalTimeValidity;

        /// <summary>
        /// Seconds added up by every Update(Time) call, constant sub-frames included; the physics
        /// frame regulator reads this value.
        /// </summary>
        private            double                 totalTime;
        /// <summary>
        /// Seconds of the current _Update call not yet used up by constant steps. _Update sets it
        /// to dt and leaves it at zero.
        /// </summary>
        private            double                 time;
        private            int                    totalConstantFrames;
        private            int                    totalFrames;

        private            ResumeDelegate         resumeDelegate;

        /// <summary>
        /// True only while ConstantUpdate runs one of its sub-frames.
        /// </summary>
        private            bool                   inConstantUpdate;
        /// <summary>
        /// Nesting depths of the matching Begin and End pairs. Each In property is true while its
        /// depth is above zero, so nested calls stay inside until the outermost End.
        /// </summary>
        private            int                    inCreate;
        private            int                    inDestroy;
        private            int                    inPostStart;
        private            int                    inStart;
        private            int                    inStop;

        private            ChildItemDelegate      AnyObjectAddedHandlers;
        private            ChildItemDelegate      AnyObjectRemovedHandlers;
        private            ComponentItemDelegate  AnyComponentAddedHandlers;
        private            ComponentItemDelegate  AnyComponentRemovedHandlers;

        private            RoutedEventNodeHandlers handlers;

        private            ExceptionOccuredEventHandler exceptionOccured;

        /// <summary>
        /// One-slot semaphore guarding level loading. The render paths hold a read guard on it, and
        /// OnRenderLoading checks whether its single slot is taken.
        /// </summary>
        private            SemaphoreSlim          levelLoading = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static, so every World shares it. AddGlobalComponent appends upper-case layer names to
        /// it, and InitLevelComponents builds its layer mask from it.
        /// </summary>
        public static      List<string>           GlobalExcludeLayers = new List<string>();
        private            HashSet<Task>          objectCreationTasks = new HashSet<Task>();

        private            List<Component>        componentsToUpdateOnLoad = new List<Component>();
        private            List<Component>        componentsToRenderOnLoad = new List<Component>();
        private            List<GameObject>       gameObjectsToDispose = new List<GameObject>();
        private            LevelArguments         currentLevelArguments;
        private            TObject                loadedTemplate;
        public static      Action                 ThreadInit;

        private            Action<ComponentGroup> componentGroupAdded;
        private            Action<ComponentGroup> componentGroupRemoved;
        /// <summary>
        /// Groups keyed by ComponentGroup.Key; the cache builds a group the first time its key is
        /// looked up.
        /// </summary>
        private            ConcurrentCache<ComponentGroup.Key, ComponentGroup> groups;
        /// <summary>
        /// For each component type, the table of groups that type belongs to, built the first time
        /// an active component of that type is added.
        /// </summary>
        private            ConcurrentDictionary<Type, ComponentGroupTable> groupTables;
        /// <summary>
        /// Built-in groups, one per Component hook. InitializeOrdering creates them and ClearGroups
        /// sets them to null.
        /// </summary>
        private            ComponentGroup         updateMethodGroup;
        private            ComponentGroup         physicsUpdateMethodGroup;
        private            ComponentGroup         postUpdateMethodGroup;
        private            ComponentGroup         constantUpdateMethodGroup;
        private            ComponentGroup         editorUpdateMethodGroup;
        private            ComponentGroup         beforeRenderMethodGroup;
        private            ComponentGroup         renderMethodGroup;
        private            ComponentGroup         postRenderMethodGroup;
        private            ComponentGroup         beginRenderLayerMethodGroup;
        private            ComponentGroup         endRenderLayerMethodGroup;

        /// <summary>
        /// Decides from totalTime when a physics step is due in _Update.
        /// </summary>
        private            FrameRegulator         physicsFrameRegulator;
        /// <summary>
        /// Number of physics steps run so far; it goes to the profiler before each increment.
        /// </summary>
        private            int                    physicsFrame;
        private            bool                   supportsLegacyColliders;

        /// <summary>
        /// Pools waiting for LoadQueuedPools. DestroyPools and ResetPools empty it.
        /// </summary>
        private            List<PoolSetupInfo>    poolSetupQueue = new List<PoolSetupInfo>();
        /// <summary>
        /// Pools per template. The first RegisterPool creates the map and ResetPools sets it back
        /// to null.
        /// </summary>
        private            ConcurrentDictionary<TObject, GameObjectPool> gameObjectPools;

        /// <summary>
        /// Held as a read guard for the whole of each render. Its object monitor is also locked
        /// while the native render scene manager updates in BeforeRender.
        /// </summary>
        private readonly   SemaphoreSlim          renderMutex = new SemaphoreSlim(1, 1);
        private            PlayMode               renderPlayMode;
        /// <summary>
        /// Components whose hooks run at the start and end of a render and of each render layer.
        /// Entries are added as components join the matching groups, and they are pruned when a
        /// pass finds them destroyed.
        /// </summary>
        private            List<Component>        beginRenderComponents;
        private            List<Component>        endRenderComponents;
        private            List<Component>        beginRenderLayerComponents;
        private            List<Component>        endRenderLayerComponents;
        /// <summary>
        /// Render info of the frame in progress. BeforeRender sets it and OnEndRender resets it to
        /// default.
        /// </summary>
        private            RenderInfo             renderInfo;
        private            CameraComponent        mainCamera;
        private            EventHandler<SetActiveCameraEventArgs> activeCameraChanged;

        private            PlayMode               playMode;
        private            EventHandler<PlayModeChangedEventArgs> playModeChanged;
        /// <summary>
        /// Objects created outside the tree. They are recorded only in builds with
        /// LOG_UNROOTED_OBJECTS, and Start and Stop log them.
        /// </summary>
        private            HashSet<ObjectRootInfo> unrootedObjects;
        private            bool                   started;

        /// <summary>
        /// Component types whose global-component entry has already been set up; AddGlobalComponent
        /// does nothing for them.
        /// </summary>
        private            HashSet<Type>          processedComponentTypes = new HashSet<Type>();
        /// <summary>
        /// Component-system attribute for each component type, gathered as type descriptions
        /// initialize.
        /// </summary>
        private            Dictionary<Type, ComponentSystemAttribute> allComponentSystems = new Dictionary<Type, ComponentSystemAttribute>();
        /// <summary>
        /// One system or global component per type. A null value is a placeholder for a type known
        /// to be global whose instance has not been made yet.
        /// </summary>
        private            ConcurrentDictionary<Type, Component> globalComponents = new ConcurrentDictionary<Type, Component>();
        private            TObjectAsset           levelComponents;
        private            TObjectAsset           worldComponents;
        private            string                 worldComponentsFile;

        private            string                 levelPath;
        private            TObject                levelTemplate;
        private            ILevelManager.ILevelInfo currentLevel;
        /// <summary>
        /// Level arguments per level index. Each load writes it twice: at the requested index and
        /// at the index taken from the stack.
        /// </summary>
        private            Dictionary<int, LevelArguments> levelArgumentsToPrefabMap = new Dictionary<int, LevelArguments>();
        /// <summary>
        /// Arguments of every level loaded into this world, the most recent on top. Its count gives
        /// the level index of the next load.
        /// </summary>
        private            Stack<LevelArguments>  levelArguments = new Stack<LevelArguments>();
        /// <summary>
        /// While this is positive, WaitBeforeRetryAsync waits frame by frame before retrying a
        /// missing template.
        /// </summary>
        private            int                    loadingTemplatsCount;
        /// <summary>
        /// CleanPools does nothing while this is true; ResetPools sets it.
        /// </summary>
        private            bool                   running;
        /// <summary>
        /// Object that TryGetLayers last answered for. A second call for the same object returns
        /// false and clears this field, which ends the scan loop.
        /// </summary>
        private            GameObject             layerScanObject;
        private readonly   WorldTimeManager       timeManager = new WorldTimeManager();
        /// <summary>
        /// Components currently tracked for group membership. Inactive components that are still
        /// subscribed to status changes are included.
        /// </summary>
        private readonly   HashSet<Component>     groupedComponents = new HashSet<Component>();
        /// <summary>
        /// Objects visited by VisitTilComponent, kept in registration order and without duplicates.
        /// </summary>
        private readonly   List<object>           componentVisitHandlers = new List<object>();
        /// <summary>
        /// For each component type, pairs of join and leave handlers for components that decide
        /// their own group membership.
        /// </summary>
        private readonly   ConcurrentDictionary<Type, List<Tuple<Action<Component>, Action<Component>>>> ungroupedHandlers = new ConcurrentDictionary<Type, List<Tuple<Action<Component>, Action<Component>>>>();

        public partial struct ObjectRootInfo : IEqualityComparer<ObjectRootInfo>
        {
            /// <summary>
            /// Record of an object created with no root. It keeps the object's previous path and
            /// the stack trace captured when the record was made, which LogUnrootedObjects prints.
            /// </summary>
            public readonly string StackTrace;
            public readonly string PreviousPath;
            public readonly GameObject GameObject;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ObjectRootInfo(GameObject gameObject, string previousPath)
            {
                // The stack trace is taken at this point, so it shows the calls that led to
                // AddUnrootedObject.
                this.StackTrace = Environment.StackTrace;
                this.PreviousPath = previousPath;
                this.GameObject = gameObject;
            }

            public bool Equals(ObjectRootInfo x, ObjectRootInfo y)
            {
                // Two records are equal when they refer to the same object with the same previous
                // path.
                return x.GameObject == y.GameObject && x.PreviousPath == y.PreviousPath;
            }

            public int GetHashCode(ObjectRootInfo obj)
            {
                // Only the object is hashed, so equal records get equal hashes. Records for one
                // object with different paths share a hash but stay distinct.
                return obj.GameObject == null ? 0 : obj.GameObject.GetHashCode();
            }
        }
        #endregion

        #region Native
        /// <summary>
        /// The native world API. Every function takes the handle from World_Construct, and bools
        /// are marshalled as one byte. "__Internal" binds to functions linked into the running
        /// executable.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_Destruct(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern nint World_Construct([MarshalAs(UnmanagedType.U1)] bool headLess);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern nint World_BeginResourceWaitGroup_private();


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_EndResourceWaitGroup_private(nint taskGroup);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetActiveCamera_private(nint self, nint camera);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetupCamera(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetRoot_private(nint self, nint gameObject);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetZeroOpacityCheckHack(nint self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_GetRenderListsSceneNodesCount(nint self, nint count);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_GetRenderListsSceneNodes(nint self, nint sceneNodes);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetRenderLayerHandlerCallbacks(nint self, RenderLayerHandlerCallback onBeginRenderLayerCallback, RenderLayerHandlerCallback onEndRenderLayerCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOnBeginPostProcess_private(nint self, OnBeginPostProcessFunction onBeginPostProcess);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOnEndPostProcess_private(nint self, OnEndPostProcessFunction onEndPostProcess);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOnBeginRender_private(nint self, OnBeginRenderFunction onBeginRender);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOnEndRender_private(nint self, OnEndRenderFunction onEndPostRender);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOnRenderLoading_private(nint self, OnRenderLoadingFunction onRenderLoading);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern nint World_GetPvsManagerHandle(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_UpdateAnimations_private(nint self, double dt);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_UpdateTransformations_private(nint self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SynchronizeTransformations_private(nint self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_FlushAnimationCallbacks_private(nint self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_UpdateRenderSceneManager_private(nint self, nint camera, double dt);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern nint World_GetAnimSystemHandle(nint self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetSharedFrustumCuller(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetSharedFrustumCullerActive(nint self, [MarshalAs(UnmanagedType.U1)] bool active);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetSharedFrustumCullerFrustum(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetUseInstancing(nint self, [MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool logs);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetUseStaticInstancing(nint self, [MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool logs);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_ReconstructStaticInstancingNodes(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_ClearStaticInstancingNodes(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_RefreshNodeState(nint self, nint node);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetRenderFilterMask(nint self, int mask);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int World_GetRenderFilterMask(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern OpaqueSortingMethod World_GetOpaqueSortingMethod(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SetOpaqueSortingMethod(nint self, OpaqueSortingMethod method);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool World_BeginScene(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool World_BeginScene0(nint self, nint target);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_EndScene(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_FlushRender(nint self);


        /// <summary>
        /// clearColor is a pointer to the colour; Render_private pins the colour for the duration
        /// of the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_Render_private(nint self, nint target, nint camera, int filter, nint clearColor, int matTechMap, nint rootObject);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern Profiler.SceneStats World_GetSceneStats(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_SwapRenderWorkQueue_private(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_FlushRenderWorkQueue_private(nint self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void World_RegisterSplashScreenCallback(nint self, OnSplashScreenCompleted callbackFunc);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool World_IsSplashScreenCompleted(nint self);
        #endregion

        #region INativeReference Members
        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Native handle that other wrappers pass to native calls; it is zero once the
                // world is closed.
                return this.self;
            }
        }

        /// <summary>
        /// Raised once, by CloseHandle, before World_Disposing and before the native world is
        /// destroyed.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.disposingHandlers += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.disposingHandlers -= value;
            }
        }

        /// <summary>
        /// Adopts a native handle; autoDestroy decides whether CloseHandle destroys it.
        /// ConstructNative calls this with the handle from World_Construct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Acts only while the handle is set, so repeated calls do nothing. Order: the
            // Disposing handlers run, then World_Disposing, both while the native world still
            // exists; then the native world is destroyed and the handle zeroed.
            if (this.self != IntPtr.Zero)
            {
                this.disposingHandlers?.Invoke();
                this.disposingHandlers = null;

                this.World_Disposing();
                if (this.autoDestroy)
                    World_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }
        #endregion

        #region IDisposable Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs once. Dispose2 closes the handle, so the CloseHandle that follows finds it zero
        /// unless an override of Dispose2 kept it. Finalization is then suppressed and disposed is
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.Dispose2(true);
                this.CloseHandle();
                GC.SuppressFinalize(this);
                this.disposed = true;
            }
        }

        /// <summary>
        /// Override point for subclasses; the base version closes the native handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            this.CloseHandle();
        }
        #endregion

        #region Externally Implemented Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative([MarshalAs(UnmanagedType.U1)] bool headLess)
        {
            // Creates the native world (headless means no rendering) and adopts its handle with
            // autoDestroy set to true.
            this.InitSelf(World_Construct(headLess));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void EndResourceWaitGroup_private(nint taskGroup)
        {
            World_EndResourceWaitGroup_private(taskGroup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetActiveCamera_private(nint camera)
        {
            World_SetActiveCamera_private(this.self, camera);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupCamera()
        {
            World_SetupCamera(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetRoot_private(nint gameObject)
        {
            World_SetRoot_private(this.self, gameObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZeroOpacityCheckHack([MarshalAs(UnmanagedType.U1)] bool value)
        {
            World_SetZeroOpacityCheckHack(this.self, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetRenderListsSceneNodesCount(nint count)
        {
            World_GetRenderListsSceneNodesCount(this.self, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetRenderListsSceneNodes(nint sceneNodes)
        {
            World_GetRenderListsSceneNodes(this.self, sceneNodes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRenderLayerHandlerCallbacks(RenderLayerHandlerCallback onBeginRenderLayerCallback, RenderLayerHandlerCallback onEndRenderLayerCallback)
        {
            World_SetRenderLayerHandlerCallbacks(this.self, onBeginRenderLayerCallback, onEndRenderLayerCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnBeginPostProcess_private(OnBeginPostProcessFunction onBeginPostProcess)
        {
            World_SetOnBeginPostProcess_private(this.self, onBeginPostProcess);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnEndPostProcess_private(OnEndPostProcessFunction onEndPostProcess)
        {
            World_SetOnEndPostProcess_private(this.self, onEndPostProcess);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnBeginRender_private(OnBeginRenderFunction onBeginRender)
        {
            World_SetOnBeginRender_private(this.self, onBeginRender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnEndRender_private(OnEndRenderFunction onEndPostRender)
        {
            World_SetOnEndRender_private(this.self, onEndPostRender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnRenderLoading_private(OnRenderLoadingFunction onRenderLoading)
        {
            World_SetOnRenderLoading_private(this.self, onRenderLoading);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAnimations_private(double dt)
        {
            World_UpdateAnimations_private(this.self, dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateTransformations_private()
        {
            World_UpdateTransformations_private(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SynchronizeTransformations_private()
        {
            World_SynchronizeTransformations_private(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FlushAnimationCallbacks_private()
        {
            World_FlushAnimationCallbacks_private(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateRenderSceneManager_private(nint camera, double dt)
        {
            World_UpdateRenderSceneManager_private(this.self, camera, dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCuller()
        {
            World_SetSharedFrustumCuller(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCullerActive([MarshalAs(UnmanagedType.U1)] bool active)
        {
            World_SetSharedFrustumCullerActive(this.self, active);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCullerFrustum()
        {
            World_SetSharedFrustumCullerFrustum(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUseInstancing([MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool logs)
        {
            World_SetUseInstancing(this.self, value, logs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUseStaticInstancing([MarshalAs(UnmanagedType.U1)] bool value, [MarshalAs(UnmanagedType.U1)] bool logs)
        {
            World_SetUseStaticInstancing(this.self, value, logs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReconstructStaticInstancingNodes()
        {
            World_ReconstructStaticInstancingNodes(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearStaticInstancingNodes()
        {
            World_ClearStaticInstancingNodes(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshNodeState(nint node)
        {
            World_RefreshNodeState(this.self, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndScene()
        {
            World_EndScene(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FlushRender()
        {
            World_FlushRender(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Render_private(nint target, nint camera, int filter, Color clearColor, int matTechMap, nint rootObject)
        {
            // GCHandle.Alloc boxes a copy of the colour and pins it, so its address stays fixed
            // while native code reads it. The finally block frees the handle even when the native
            // call throws.
            GCHandle handle = GCHandle.Alloc(clearColor, GCHandleType.Pinned);
            try
            {
                World_Render_private(this.self, target, camera, filter, handle.AddrOfPinnedObject(), matTechMap, rootObject);
            }
            finally
            {
                handle.Free();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SwapRenderWorkQueue_private()
        {
            World_SwapRenderWorkQueue_private(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FlushRenderWorkQueue_private()
        {
            World_FlushRenderWorkQueue_private(this.self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterSplashScreenCallback(OnSplashScreenCompleted callbackFunc)
        {
            World_RegisterSplashScreenCallback(this.self, callbackFunc);
        }

        public int RenderFilterMask
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return World_GetRenderFilterMask(this.self);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                World_SetRenderFilterMask(this.self, value);
            }
        }

        public OpaqueSortingMethod OpaqueSortingMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return World_GetOpaqueSortingMethod(this.self);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                World_SetOpaqueSortingMethod(this.self, value);
            }
        }

        public Profiler.SceneStats SceneStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return World_GetSceneStats(this.self);
            }
        }

        /// <summary>
        /// Interlocked.Exchange takes the source and clears the field in one step. A NextFrameAsync
        /// call after this point creates a fresh source for the following frame, while awaiters of
        /// this one are released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CompleteNextFrameTask()
        {
            if (this.nextFrameTask != null)
            {
                var tcs = Interlocked.Exchange(ref this.nextFrameTask, null);
                // The source was created with RunContinuationsAsynchronously, so awaiters resume
                // elsewhere instead of running inside this call.
                tcs.SetResult(true);
            }
        }
        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public World(bool headless = false, bool createWorldComponents = true, bool? server = default, string worldComponentsFile = null, bool hidden = false)
        {
            // The world binds to the calling thread's GameSynchronizationContext. Constructing it
            // on a thread without one throws before anything native is created.
            this.context = GameSynchronizationContext.Current;
            if (this.context == null)
            {
                throw new InvalidOperationException("SynchronizationContext not set for engine thread.");
            }

            // Compiled in only when ENABLE_PROFILER is defined; otherwise the profiling string
            // handles stay zero.
            CreateNativeProfilingStrings();

            using (var scope = ProfilerWorldEvents.BeforeConstructNative())
            {
                if (string.IsNullOrEmpty(worldComponentsFile) == false)
                    this.WorldComponentsFile = worldComponentsFile;
                // IsCompiling stays true while the native world, the ordering and the root object
                // are set up, and goes false once Root exists.
                this.isCompiling = true;
                this.Hidden = hidden;
                Scriptables.RegisterType(typeof(World));
                // Must come before every native call below, because all of them pass the handle
                // this stores.
                this.ConstructNative(headless);
                this.Headless = headless;
                this.IsServer = server;

                // Subscribes the group bookkeeping to object and component events before the first
                // GameObject is made, so objects added from here on reach the groups.
                this.InitializeOrdering();

                // Forwards the application's lifecycle events to this world's own events;
                // World_Disposing unsubscribes them.
                AppLifecycle.ApplicationResumed += this.OnAppResumed;
                AppLifecycle.ApplicationWindowFocusGained += this.OnAppFocusGained;
                AppLifecycle.ApplicationMinimized += this.OnAppMinimized;
                AppLifecycle.ApplicationWindowFocusLost += this.OnAppFocusLost;

                // A null server flag counts as not a server here.
                if (server ?? false)
                    this.SupportsLegacyColliders = true;
                this.OpaqueSortingMethod = OpaqueSortingMethod.FrontToBackDistanceFirst;
                this.Headless = headless;
                // Every level and system hangs under Root; InitWorldComponents may replace it.
                this.Root = new GameObject(this, "root");
                this.isCompiling = false;

                // The native splash-screen completion callback completes the pending NextFrame
                // source, so awaiters are released even if no Update has run.
                this.RegisterSplashScreenCallback(this.CompleteNextFrameTask);

                // World components are optional. The level components are always built, and
                // InitWorldComponents may already have built them once.
                if (createWorldComponents)
                    this.InitWorldComponents();
                this.InitLevelComponents();

                // Registers the world's native command queue. FlushNativeQueue,
                // DryUpdateAnimations and Render look it up by world.
                NativeCommandQueue.CreateWorldCommandQueues(this);
            }

            // The render hook lists are made after the profiled construction scope and fill up as
            // components join the render groups.
            this.beginRenderComponents = new List<Component>();
            this.endRenderComponents = new List<Component>();
            this.beginRenderLayerComponents = new List<Component>();
            this.endRenderLayerComponents = new List<Component>();

            // totalTime is still zero here, so the physics regulator starts from time zero.
            this.physicsFrameRegulator.SetDeltaTime(this.totalTime);
        }
        #endregion

        #region AppEvents
        /// <summary>
        /// The four App events are re-raised from AppLifecycle by the private On handlers. Handlers
        /// attached here receive them until World_Disposing unsubscribes the world.
        /// </summary>
        public event Action AppResumed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.appResumed += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.appResumed -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppResumed()
        {
            this.appResumed?.Invoke();
        }

        public event Action AppFocusGained
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.appFocusGained += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.appFocusGained -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppFocusGained()
        {
            this.appFocusGained?.Invoke();
        }

        public event Action AppMinimized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.appMinimized += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.appMinimized -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppMinimized()
        {
            this.appMinimized?.Invoke();
        }

        public event Action AppFocusLost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.appFocusLost += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.appFocusLost -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppFocusLost()
        {
            this.appFocusLost?.Invoke();
        }
        #endregion

        #region Public Members
        public string CurrentLevelPath { get { return this.currentLevelPath; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.currentLevelPath = value; } }
        public int CurrentLevelIndex { get; }
        public bool Hidden { get { return this.hidden; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.hidden = value; } }
        public GameSynchronizationContext Context { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.context; } }
        public CancellationToken LevelCancellationToken { get; }
        public CancellationToken CancellationToken { get; }

        [Obsolete("Use GetTechniqueMapManager()")]
        public TechniqueMapManagerComponent TechniqueMap { get; }

        [Obsolete("Use GetShadowMap()")]
        public ShadowMapComponent ShadowMapComponent { get; }

        [Obsolete("Use GetStaticBatching()")]
        public StaticBatchingComponent StaticBatchingComponent { get; }

        /// <summary>
        /// The world's physics component (on its root or below), or null.
        /// </summary>
        [Obsolete("Use GetPhysics()")]
        public BasePhysics Physics { get { return this.Root?.GetComponentInChildren<BasePhysics>(); } }

        [Obsolete("Use GetVisibilityManager()")]
        public PvsManager VisibilityManager { get; }

        [Obsolete("Use GetLocalStorage()")]
        public LocalStorageComponent LocalStorage { get; }

        [Obsolete("Use GetLocalization()")]
        public LocalizationComponent Localization { get; }

        [Obsolete("Use GetLocalizationFormatter()")]
        public LocalizationFormatterComponent LocalizationFormatter { get; }

        [Obsolete("Use GetCredits()")]
        public CreditsComponent Credits { get; }

        [Obsolete("Use GetOutlineManager()")]
        public OutlineManagerComponent OutlineManager { get; }

        [Obsolete("Use GetIBLManager()")]
        public IBLManagerComponent IBLManager { get; }

        [Obsolete("Use GetIrradianceManager()")]
        public IrradianceManagerComponent IrradianceManager { get; }

        [Obsolete("Use GetUserPreferences()")]
        public UserPreferencesComponent UserPreferences { get; }
        #endregion

        #region Public Physics Properties

        /// <summary>
        /// Keeps one component of each type on the root object. When a component there turns
        /// active, every other component of exactly the same type on the root is removed and the
        /// rest are reordered by execution order. Components off the root, components with no
        /// object, and scene components are left alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnComponentActiveChanged(Component component)
        {
            //global component replacement
            if (component.GameObject == null || component.GameObject.IsRoot == false || component is SceneComponent)
                return;
            if (component.Active)
            {
                var destroyed = new List<Component>();
                foreach (var it in component.GameObject.GetComponents())
                {
                    if (it != component && it.GetType() == component.GetType())
                    {
                        it.GameObject.RemoveComponent(it);
                        destroyed.Add(it);
                    }
                }

                // Reordering is skipped when nothing was removed, or when the component itself has
                // been destroyed in the meantime.
                if (destroyed.Count > 0 && !component.Destroyed)
                {
                    // Worked example: the removed component had order 5, and the root keeps
                    // components of orders 0, 5 and 10. The key selector counts one remaining
                    // component with order 5, so i is 1. The array sorts to 0, 5, 10, and the loop
                    // reinserts the components from index 1 onward at their sorted positions.
                    var otherIndices = destroyed.GroupBy(it => it.ExecutionOrder).ToDictionary(it => it.Key, it => it.ToList());
                    var i = 0;
                    var ordered = component.GameObject.GetComponents().OrderBy(it =>
                    {
                        if (otherIndices.ContainsKey(it.ExecutionOrder))
                            ++i;
                        return this.GetExecutionOrder(it);
                    }).ToArray();
                    for (; i < ordered.Length; i++)
                    {
                        var it = ordered[i];
                        it.GameObject.InsertComponentAt(it, i);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitPvsManager(PvsManager pvsManager)
        {
            // The PVS manager wraps a native handle taken from this world's native side.
            pvsManager.InitSelf(World_GetPvsManagerHandle(this.self));
        }
        #endregion

        #region Pausing
        public delegate void ResumeDelegate();

        /// <summary>
        /// Only the first call between resumes counts. It records the resume callback and pauses
        /// every running component, visiting objects in post-order so children pause before their
        /// parents. Does nothing once the native world is gone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PauseNow(ResumeDelegate resumeDelegate)
        {
            if (Unhandled())
                return;

            if (this.pauseNow == false)
            {
                this.resumeDelegate = resumeDelegate;
                this.pauseNow = true;
                this.resumeComponents = new List<Component>();

                foreach (var component in from obj in GameObject.FromWorld(this, Recursion.PostOrder)
                                          from component in obj.Components
                                          where component.IsRunning
                                          select component)
                {
                    component.Pause();
                    this.resumeComponents.Add(component);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeNow()
        {
            // Does nothing unless PauseNow is active. Resumes the recorded components in the order
            // they were paused, skipping null or destroyed ones, then calls the callback given to
            // PauseNow.
            if (this.pauseNow)
            {
                this.pauseNow = false;

                foreach (var obj in this.resumeComponents)
                {
                    if (obj?.Destroyed == false)
                        obj.Resume();
                }

                this.resumeComponents.Clear();
                this.resumeDelegate?.Invoke();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDebugging()
        {
            // Drops an outstanding internal pause count back to zero; a count of zero or below is
            // left unchanged.
            if (this.internalPauseCount > 0)
                this.internalPauseCount = 0;
        }
        #endregion

        #region Updating
        /// <summary>
        /// Calls put off to the next update (<see cref="Scheduler.CallOnce"/>).
        /// </summary>
        public Scheduler Scheduler { get; } = new Scheduler();

        /// <summary>
        /// Set by ConstantUpdate to the position of the current regular sub-frame, counting the
        /// editor sub-frames before it.
        /// </summary>
        public int ConstantFramesInThisUpdate { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(double dt)
        {
            // A disposed world, or one without a native handle, takes no update and releases no
            // NextFrame awaiters.
            if (this.Stopped())
                return;

            using (ProfilerWorldEvents.Update(this, dt))
            {
                this._Update(dt);
            }

            // These run after the world's own update: timelines, then scheduled one-shot calls,
            // then NextFrame awaiters. Code awaiting the next frame therefore runs after the
            // scheduler's work is done.
            TimelineUpdater.Dispatch();
            this.Scheduler.Run();
            this.CompleteNextFrameTask();
        }

        /// <summary>
        /// Runs the frame without the disposal check, the profiling scope, the scheduler or the
        /// NextFrame completion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateUnhandled(double dt)
        {
            this._Update(dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SynchronizeTransformations()
        {
            using (ProfilerWorldEvents.SynchronizeTransformations(this))
            {
                // Skipped when there is no native world; the profiling scope is opened either way.
                if (!Unhandled())
                {
                    this.SynchronizeTransformations_private();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessQueuedException()
        {
            // Handlers run while the lock is held, so other threads taking the same lock wait
            // until the whole queue has been handled. Exceptions go through OnExceptionOccured in
            // the order they arrived.
            lock (this.exceptionQueue)
            {
                while (this.exceptionQueue.Count > 0)
                {
                    var e = this.exceptionQueue.Dequeue();
                    this.OnExceptionOccured(e);
                }
            }
        }

        public Boolean ShouldHandleException { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        internal Time ForceConstantUpdateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Sets the step directly. ConstantUpdate recomputes ConstantDeltaTime from
                // TargetFPS at the start of each pass, so a forced value holds only until then.
                ForceConstantUpdateEnabled = true;
                this.ConstantDeltaTime = value;
            }
        }

        internal bool ForceConstantUpdateEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Update(double dt)
        {
            // time holds the frame's seconds still to use up. The regular update below uses the
            // whole dt, while the constant loop uses it up in fixed steps.
            this.time = dt;
            this.isUpdating = true;

            // When paused, the regular update is skipped and totalTime does not advance. Remote
            // input is still polled below.
            if (!this.paused)
            {
                this.Update(Time.FromSeconds(this.time));
            }
            
            using (DiagnoseUtils.SyncContextBlock())
            {
                RemoteInputManager.Get().Update();
            }

            // PauseNow blocks the constant, physics and post-update steps but not the regular
            // update above; Pause blocks both.
            if (!this.paused && !this.pauseNow)
            {
                // The outer loop runs once per call, because its body ends by setting time to
                // zero.
                while (this.time > 0)
                {
                    // Constant updates are attempted only when a maximum frame count is set. Each
                    // pass subtracts one ConstantDeltaTime (in seconds, as the frame's time) from
                    // the remaining time. The inner loop stops when no more than one step is left.
                    if(maxConstantFramesInOneUpdate != 0)
                    {
                        // Worked example with a step of 1/60 s (about 0.0167) and dt of 0.04: 0.04
                        // passes and leaves 0.0233; that passes and leaves 0.0067, which stops the
                        // loop. Two ConstantUpdate calls run, and the remainder is dropped when
                        // time is reset.
                        while (this.time > this.ConstantDeltaTime.Seconds)
                        {
                            this.ConstantUpdate();
                            this.time -= this.ConstantDeltaTime.Seconds;
                        }
                    }

                    // The regulator reads totalTime, which the regular update has already advanced
                    // this frame. A positive step runs one physics update, so there is at most one
                    // per call.
                    var physicsDt = this.physicsFrameRegulator.UpdateDeltaTime(this.totalTime);
                    if (physicsDt > 0.0f)
                    {
                        this.UpdatePhysics();
                    }

                    // Post updates run on every frame that is not paused, whether or not physics
                    // stepped.
                    this.PostUpdate();
                    this.time = 0d;
                }
            }

            // Cleared before pool cleaning and timer cleanup, so those run outside the updating
            // state.
            this.isUpdating = false;

            // Pools are updated, and destroyed pools dropped, after every _Update, paused or not.
            this.CleanPools();

            using (DiagnoseUtils.SyncContextBlock())
            {
                this.TimeManager.TimerCleanup();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConstantUpdate()
        {
            // Each pass counts as a frame and as a constant frame, and resets the step to
            // 1/TargetFPS seconds. A TargetFPS of 60 gives about 0.0167 s; a TargetFPS of 0 gives
            // positive infinity from the double division.
            ++this.totalFrames;
            ++this.totalConstantFrames;
            this.ConstantDeltaTime = Time.FromSeconds(1.0 / TargetFPS);

            // Native animations advance once per pass, by the new step, before the sub-frames run.
            this.UpdateAnimations();

            // Worked example with min 1 and max 3: i=0 runs the editor update; i=1 sets
            // ConstantFramesInThisUpdate to 2 and updates; i=2 sets it to 3 and updates. Each
            // regular sub-frame adds the step to totalTime.
            for (int i = 0; i < maxConstantFramesInOneUpdate; ++i)
            {
                // InConstantUpdate is true only around each sub-frame, not during the animation
                // step.
                this.inConstantUpdate = true;
                if (i < minConstantFramesInOneUpdate)
                {
                    this.EditorUpdate(this.ConstantDeltaTime);
                }
                else
                {
                    this.ConstantFramesInThisUpdate = minConstantFramesInOneUpdate + i;
                    this.Update(this.ConstantDeltaTime);
                }

                this.inConstantUpdate = false;
            }
        }

        /// <summary>
        /// Called once per ConstantUpdate pass and by Stop. It advances native animations by the
        /// current ConstantDeltaTime after flushing pending animation callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAnimations()
        {
            // Update animations in scene
            // we can't use GetRootObject here, since root may not be set yet
            using (DiagnoseUtils.SyncContextBlock())
            {
                this.FlushAnimationCallbacks_private();
                this.UpdateAnimations_private(this.ConstantDeltaTime.Seconds);
            }
        }

        /// <summary>
        /// Refreshes animation state without advancing time (a dt of zero). Queued native commands
        /// run first, and the world's queue is then guarded while the native animation system is
        /// touched. Returns at once when there is no native world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DryUpdateAnimations()
        {
            if (Unhandled())
                return;

            this.FlushNativeQueue();

            // The lock order, first the queue dictionary and then the world's queue guard, matches
            // Render. The indexer needs the queue that the constructor registered and that
            // World_Disposing removes.
            lock (NativeCommandQueue.worldCommandQueues)
            using (NativeCommandQueue.worldCommandQueues[this].CreateGuard())
            {
                // Update animations in scene
                // we can't use GetRootObject here, since root may not be set yet
                using (DiagnoseUtils.SyncContextBlock())
                {
                    this.FlushAnimationCallbacks_private();
                    this.UpdateAnimations_private(0.0);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PostUpdate()
        {
            // Order of the post-update phase: timers, timelines, the PostUpdate routed event
            // through the whole tree, then component post updates, late object updates and the
            // editor update.
            TimeManager.Dispatch();
            TimelineManager.Dispatch();

            this.DiliverRoutedEvent(Engine.PostUpdate.On, new PostUpdateEventArgs());
            this.PostUpdate(EditorUpdate);
        }
        #endregion

        #region Properties
        public GameObject Root { get { return this.root; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.root = value; } }

        public bool Headless { get { return this.headless; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.headless = value; } }

        /// <summary>
        /// Null when no server flag was given. The checks in this class compare it with true or
        /// false explicitly.
        /// </summary>
        public bool? IsServer { get { return this.isServer; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.isServer = value; } }

        public bool IsCompiling { get { return this.isCompiling; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.isCompiling = value; } }

        /// <summary>
        /// Set by Pause and Unpause. While it is true, _Update runs no updates and the groups'
        /// local collections are not refreshed.
        /// </summary>
        public bool Paused { get { return this.paused; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.paused = value; } }

        public float TimeSpeed { [MethodImpl(MethodImplOptions.NoInlining)] set { this.timeSpeed = value; } }

        /// <summary>
        /// Fixed step of the constant updates; ConstantUpdate resets it to 1/TargetFPS on each
        /// pass.
        /// </summary>
        public Time ConstantDeltaTime { get; private set; }

        /// <summary>
        /// Total sub-frames per ConstantUpdate pass, editor sub-frames included.
        /// </summary>
        public int MaxConstantFramesInOneUpdate
        {
            get { return this.maxConstantFramesInOneUpdate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.maxConstantFramesInOneUpdate = value; }
        }

        public int MinConstantFramesInOneUpdate
        {
            get { return this.minConstantFramesInOneUpdate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                // Negative values count as zero. The new minimum is added to the current maximum
                // instead of replacing it: with max 2, setting min 1 gives max 3, and setting min
                // 1 again gives max 4.
                if (value < 0)
                    value = 0;
                this.minConstantFramesInOneUpdate = value;
                this.MaxConstantFramesInOneUpdate = value + this.maxConstantFramesInOneUpdate;
            }
        }

        public bool EnsureTotalTimeValidity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ensureTotalTimeValidity = value;
            }
        }

        /// <summary>
        /// TotalFrames and TotalConstantFrames are both incremented once per ConstantUpdate pass.
        /// </summary>
        public int TotalConstantFrames { get { return this.totalConstantFrames; } }

        public int TotalFrames { get { return this.totalFrames; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Pause()
        {
            // Stops the regular, constant, physics and post updates in _Update until Unpause;
            // rendering and remote input go on.
            this.paused = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Unpause()
        {
            this.paused = false;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preload(TObject template, int count = 1)
        {
            // The template must belong to an owner. The preload is queued on that owner's
            // levelPreloads together with the number of instances.
            Log.Assert(template.Owner != null);

            template.Owner.levelPreloads.Add(new Tuple<TObject, int>(template, count));
        }

        #region Lifecycle Methods

        public bool InConstantUpdate { get { return this.inConstantUpdate; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.inConstantUpdate = value; } }

        /// <summary>
        /// The Begin and End pairs below nest. Each Begin must be matched by an End, and the In
        /// property stays true until the outermost End.
        /// </summary>
        public bool InCreate { get { return this.inCreate > 0; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginCreate()
        {
            ++this.inCreate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndCreate()
        {
            --this.inCreate;
        }

        public bool InDestroy { get { return this.inDestroy > 0; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginDestroy()
        {
            ++this.inDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndDestroy()
        {
            --this.inDestroy;
        }

        public bool InPostStart { get { return this.inPostStart > 0; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginPostStart()
        {
            ++this.inPostStart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndPostStart()
        {
            --this.inPostStart;
        }

        public bool InStart { get { return this.inStart > 0; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginStart()
        {
            ++this.inStart;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndStart()
        {
            --this.inStart;
        }

        public bool InStop { get { return this.inStop > 0; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginStop()
        {
            ++this.inStop;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndStop()
        {
            --this.inStop;
        }
        #endregion

        #region Object Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnAnyObjectAdded(GameObjectListItemArgs e)
        {
            // Invoked with the world as sender. Subscribers include the group bookkeeping of
            // InitializeOrdering and, when world components are created, the required-system
            // creation.
            this.AnyObjectAddedHandlers?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnAnyObjectRemoved(GameObjectListItemArgs e)
        {
            this.AnyObjectRemovedHandlers?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnAnyComponentAdded(ComponentListItemArgs e)
        {
            this.AnyComponentAddedHandlers?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnAnyComponentRemoved(ComponentListItemArgs e)
        {
            this.AnyComponentRemovedHandlers?.Invoke(this, e);
        }

        /// <summary>
        /// Before a component leaves, AddGlobalComponent runs for its type when that type has a
        /// global-component entry. It returns at once for a type already marked processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeforeAnyComponentRemoved(ComponentListItemArgs e)
        {
            var component = e.Component;
            #region [Global Component Cache]
            foreach (var globalComponent in this.globalComponents)
            {
                if (globalComponent.Key == component.GetType())
                {
                    this.AddGlobalComponent(globalComponent.Key);
                    break;
                }
            }
            #endregion
        }

        public event ChildItemDelegate AnyObjectAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { this.AnyObjectAddedHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.AnyObjectAddedHandlers -= value; } }
        public event ChildItemDelegate AnyObjectRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { this.AnyObjectRemovedHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.AnyObjectRemovedHandlers -= value; } }
        public event ComponentItemDelegate AnyComponentAdded { [MethodImpl(MethodImplOptions.NoInlining)] add { this.AnyComponentAddedHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.AnyComponentAddedHandlers -= value; } }
        public event ComponentItemDelegate AnyComponentRemoved { [MethodImpl(MethodImplOptions.NoInlining)] add { this.AnyComponentRemovedHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { this.AnyComponentRemovedHandlers -= value; } }

        IRoutedEventNode IRoutedEventNode.Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The world is the top of the routed-event tree, so routing stops here.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
        {
            // RoutedEventNode returns the updated handler set, which replaces the stored one.
            this.handlers = RoutedEventNode.AddHandler(this.handlers, routedEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
        {
            this.handlers = RoutedEventNode.RemoveHandler(this.handlers, routedEvent, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
        {
            // The args record the world as the node raising them before any handler runs.
            args.Node = this;
            RoutedEventNode.RaiseEvent(this.handlers, routedEvent, args);
        }

        public delegate void ExceptionOccuredEventHandler(object sender, ExceptionOccuredArgs e);

        /// <summary>
        /// Arguments of ExceptionOccured. Setting Cancel stops OnExceptionOccured from logging the
        /// exception.
        /// </summary>
        public class ExceptionOccuredArgs : CancelEventArgs
        {
            private readonly Exception exception;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ExceptionOccuredArgs(Exception e)
            {
                this.Exception = e;
            }

            public Exception Exception { private set; get; }
        }

        /// <summary>
        /// Handlers receive each exception thrown by a component hook in RunMethodGroup and each
        /// queued exception. Setting Cancel suppresses the log entry.
        /// </summary>
        public event ExceptionOccuredEventHandler ExceptionOccured
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.exceptionOccured += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.exceptionOccured -= value;
            }
        }
        #endregion

        #region Level Load & Unload methods

        /// <summary>
        /// Profiler string handles for the object and component events, filled only by
        /// CreateNativeProfilingStrings.
        /// </summary>
        static class NativeProfilingStrings
        {
            public static nint OnAnyObjectAdded;
            public static nint OnAnyObjectRemoved;
            public static nint OnAnyComponentAdded;
            public static nint OnAnyComponentRemoved;
        }

        /// <summary>
        /// Conditional("ENABLE_PROFILER") removes calls to this method from code compiled without
        /// that symbol, so the handles above stay zero there.
        /// </summary>
        [Conditional("ENABLE_PROFILER")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void CreateNativeProfilingStrings()
        {
            NativeProfilingStrings.OnAnyObjectAdded = Profiler.CreateString("OnAnyObjectAdded");
            NativeProfilingStrings.OnAnyObjectRemoved = Profiler.CreateString("OnAnyObjectRemoved");
            NativeProfilingStrings.OnAnyComponentAdded = Profiler.CreateString("OnAnyComponentAdded");
            NativeProfilingStrings.OnAnyComponentRemoved = Profiler.CreateString("OnAnyComponentRemoved");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BeginUnload()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EndUnload()
        {
            // Unloading ends by loading the level scene for this world.
            Scene.LoadLevelScene(this);
        }

        public ILoadingScreenProvider LoadingMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first component on the root object that provides a loading screen, or null.
                // Only the root's own components are searched.
                return Root.Components.OfType<ILoadingScreenProvider>().FirstOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideLoadingMenu()
        {
            // PreLoadingScene is raised with the current level arguments before any loading screen
            // is hidden.
            this.OnPreLoadingScene(this.CurrentLevelArguments);
            using (ProfilerWorldEvents.HideLoadingMenu(this))
            {

                // The providers are copied first, so hiding may change the root's components. Each
                // provider must also implement IHide, or the cast throws.
                foreach (var it in this.Root.Components.OfType<ILoadingScreenProvider>().ToArray())
                    ((IHide)it).Hide();
            }
        }

        /// <summary>
        /// Loads a level in place of the current one: LoadingScene is raised first, then
        /// LoadedScene once it is built; a level that cannot be read raises LoadingError instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLevel(LevelArguments parameters, IProgress<float> progress = null)
        {
            // The arguments are stored before LoadingScene, so its handlers already see them. A
            // failure inside the load goes to LoadingError and is not rethrown, and LoadedScene is
            // then not raised.
            this.CurrentLevelArguments = parameters;
            this.OnLoadingScene(parameters);
            TimeSpan loadingTime;
            try
            {
                this.ExecuteLoadLevel(parameters, out loadingTime, progress);
            }
            catch (Exception e)
            {
                this.OnLoadingError(parameters, e);
                return;
            }
            this.OnLoadedScene(parameters, loadingTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ExecuteLoadLevel(LevelArguments parameters, out TimeSpan loadingTime, IProgress<float> progress = null)
        {
            // Timed from here to the end, so the reported loading time covers unloading, template
            // loading, preloading and object creation.
            Stopwatch sw = Stopwatch.StartNew();
            using (ProfilerWorldEvents.LoadScene(this, parameters))
            {
                // Tasks holding the previous load's token see it cancelled before the new level
                // starts.
                if (this.cancellationTokenSource != null)
                {
                    this.cancellationTokenSource.Cancel();
                    this.cancellationTokenSource.Dispose();
                    this.cancellationTokenSource = null;
                }

                this.levelCancellationTokenSource = new CancellationTokenSource();
                // Work for this level can be cancelled through either the world's token or the
                // level's own source.
                this.cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationToken, this.levelCancellationTokenSource.Token);

                // BeginUnload does nothing; EndUnload loads the level scene before the new path is
                // recorded.
                this.BeginUnload();
                this.EndUnload();
                this.CurrentLevelPath = parameters.Path;
                this.levelPath = parameters.Path;
                // This is a captured local, not the field. The "level" resolver below reads it
                // when it runs, so reassigning it from the owner's path further down also changes
                // what that resolver returns.
                var levelPath = parameters.Path;
                this.SetSharedFrustumCullerActive(true);
                using (DiagnoseUtils.SyncContextBlock())
                {
                    // Resolves "level" references to the level directory plus the first segment of
                    // the source name. With level path "Levels/A" and source "Props/Crate", the
                    // result is "Levels/A/Props".
                    TemplateReferences.AddReferenceResolver("level", sourceName =>
                    {
                        var assemblyName = sourceName.Split(new[] { '/' })[0];
                        return levelPath + "/" + assemblyName;
                    });
                    TemplateReferences.AddReferenceResolver("base", delegate
                    {
                        // Splits the level's full path at either kind of slash and searches from
                        // the end for a "Resources" or "Assets" segment, or for the assembly
                        // directory name in any letter case.
                        var items = new DirectoryInfo(parameters.Path).FullName.Split(new[] { '/', '\\' });

                        int i;
                        for (i = items.Length - 1; i >= 0; --i)
                        {
                            if (items[i] == "Resources" || items[i] == "Assets" ||
                                string.Equals(items[i], Buildable.AssemblyDirectoryName, StringComparison.OrdinalIgnoreCase))
                                break;
                        }

                        // Without such a segment, the result is "Data/Assemblies/" plus the
                        // assembly directory name, or "Dummy" when that name is empty.
                        var path = "Data/Assemblies/" + (string.IsNullOrEmpty(Buildable.AssemblyDirectoryName) ? "Dummy" : Buildable.AssemblyDirectoryName);
                        if (i >= 0)
                        {
                            // With such a segment, the segments after it are joined: a full path
                            // ".../Assets/Levels/A" resolves to "Levels/A".
                            path = string.Join("/", items.Skip(i + 1));
                        }

                        return path;
                    });
                    // The key current before "dlc" is registered is captured here. The resolver
                    // puts the key current at resolution time first, then the source's first
                    // segment, then the captured key: with captured key "K1", current key "K2" and
                    // source "Pack/Item", it gives "K2/Pack/K1".
                    var previousReferenceKey = TemplateReferences.ReferenceKey;
                    TemplateReferences.AddReferenceResolver("dlc", sourceName =>
                    {
                        var assemblyName = sourceName.Split(new[] { '/' })[0];
                        return TemplateReferences.ReferenceKey + "/" + assemblyName + "/" + previousReferenceKey;
                    });

                    if (parameters.Clear)
                        NullString.Intern(parameters.Path);
                    var managerPath = parameters.Path;
                    // When the level path is not a directory, the level's owner, if any, supplies
                    // the path of its level info, which may be null.
                    if (!Directory.Exists(levelPath))
                    {
                        if (TObject.TryGetOwner(managerPath, out var owner))
                            levelPath = (owner.AssetOwner as ILevelManager.ILevelInfo)?.Path;
                    }

                    // Blocks on the template manager until Level.json in the level directory is
                    // loaded.
                    var manager = TemplateManager.GetAsync<ILevelManager>(Path.Combine(levelPath, "Level.json"), false).Result;

                    var levelInfo = manager.GetLevel(managerPath);
                    // With Clear, the previous level's template becomes loadedTemplate, which is
                    // destroyed below at the end of this load if it has no owner. Without Clear,
                    // loadedTemplate keeps its value.
                    this.loadedTemplate = parameters.Clear ? this.levelTemplate : this.loadedTemplate;
                    this.levelTemplate = levelInfo.Template;
                    // Asserts that the level manager returned a template for the path.
                    Log.Assert(this.levelTemplate != null);
                    if (parameters.Clear)
                    {
                        // With Clear, the level is built from a weak clone instead of the
                        // manager's template itself.
                        this.levelTemplate = this.levelTemplate.Clone(ResourceCloningType.Weak, true);
                    }

                    if (parameters.LoadResource)
                    {
                        this.levelTemplate?.LoadResources();
                    }

                    if (this.levelTemplate.Owner != null)
                    {
                        this.currentLevel = this.levelTemplate.Owner.AssetOwner as ILevelManager.ILevelInfo;
                    }

                    // Only the first child of Root is detached and destroyed before the new level
                    // object is added.
                    if (this.Root.Children.Count != 0)
                    {
                        GameObject childToDestroy = this.Root.Children[0];
                        this.Root.RemoveChild(childToDestroy);
                        childToDestroy.Destroy();
                    }

                    // The preload candidates are the GameObject-typed templates that ownerless
                    // level templates depend on, one instance each.
                    var preloads = new List<Tuple<TObject, int>>();
                    if (this.loadedTemplate != null && this.loadedTemplate.Owner == null)
                        this.loadedTemplate?.QueryAllFromTemplateDependencies(
                            args => { return args.OutputFilter && args.Template is TObject && TypeUtils.IsDerivedFrom(((TObject)args.Template).Type, typeof(GameObject)); },
                            args => { preloads.Add(new Tuple<TObject, int>(args.Output, 1)); }
                        );
                    if (this.levelTemplate != null && this.levelTemplate.Owner == null)
                        this.levelTemplate.QueryAllFromTemplateDependencies(
                            args => { return args.OutputFilter && args.Template is TObject && TypeUtils.IsDerivedFrom(((TObject)args.Template).Type, typeof(GameObject)); },
                            args => { preloads.Add(new Tuple<TObject, int>(args.Output, 1)); }
                        );

                    // On a server (IsServer exactly true), only templates whose upper-cased path
                    // contains "PREFABS/" are preloaded; elsewhere every non-scene template is.
                    // Scene templates are never preloaded.
                    if (this.IsServer == true)
                    {
                        foreach (var entry in preloads)
                            if (string.Equals(entry.Item1.Type.Name, GameObject.SceneType) == false &&
                                entry.Item1.Path.ToUpper().Contains(@"PREFABS/"))
                                this.Preload(entry.Item1, entry.Item2);
                    }
                    else
                    {
                        foreach (var entry in preloads)
                            if (string.Equals(entry.Item1.Type.Name, GameObject.SceneType) == false)
                                this.Preload(entry.Item1, entry.Item2);
                    }

                    progress?.Report(0.25f);

                    // Level -1 marks the level root. Prefabs are made only when the arguments ask
                    // for them.
                    var createOptions = new CreateOptions { IsLevelRoot = parameters.Level == -1, LevelArguments = parameters };
                    if (!parameters.AlwaysCreatePrefabs)
                        createOptions.CreatePrefab = false;
                    // Worked example with two entries on the stack. Level -1 becomes 2 and is
                    // mapped at 2. Level 5 is mapped at 5, then becomes 2 and is mapped at 2 as
                    // well. Level -3 is mapped at -3 and keeps that index. The arguments are then
                    // pushed, so the stack holds three entries.
                    if (parameters.Level != -1)
                    {
                        this.levelArgumentsToPrefabMap[parameters.Level] = parameters;
                    }
                    parameters.Level = parameters.Level >= -1 ? this.levelArguments.Count : parameters.Level;
                    this.levelArgumentsToPrefabMap[parameters.Level] = parameters;
                    this.levelArguments.Push(parameters);

                    // Blocks until the level object has been built from the template.
                    var levelObject = this.CreateAsync(this.levelTemplate, options: createOptions).Result;
                    progress?.Report(0.5f);
                    levelObject.Name = "Level";
                    this.Root.AddChild(levelObject);
                    GameObject.OnLoadedScene(levelObject, levelObject, this.levelTemplate);

                    // The native side receives the root only after the level object is under it.
                    this.SetRoot_private(this.Root.Self);

                    Scene.DestroyRoots();

                    this.SynchronizeTransformations();

                    progress?.Report(0.75f);
                    this.SetupCamera();

                    this.SynchronizeTransformations();

                    // The previous level's template, kept when Clear was set, is destroyed now
                    // unless an owner holds it.
                    if (this.loadedTemplate != null && this.loadedTemplate.Owner == null)
                        this.loadedTemplate.Destroy();

                    progress?.Report(1.0f);
                }
            }

            // The out value is written only when the load completes without throwing.
            loadingTime = sw.Elapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPreLoadingScene(LevelArguments parameters)
        {
            // Each of these On methods raises its event only when it has subscribers.
            // PreLoadingScene, LoadingScene and LoadedScene pass the world as sender.
            if (this.PreLoadingScene != null)
            {
                this.PreLoadingScene(this, new LoadingEventArgs(parameters));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnLoadingScene(LevelArguments parameters)
        {
            if (this.LoadingScene != null)
            {
                this.LoadingScene(this, new LoadingEventArgs(parameters));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnLoadedScene(LevelArguments parameters, TimeSpan loadingTime)
        {
            if (this.LoadedScene != null)
            {
                this.LoadedScene(this, new LoadingEventArgs(parameters, loadingTime));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnLoadingError(LevelArguments parameters, Exception exception)
        {
            if (this.LoadingError != null)
            {
                // LoadingError receives the arguments and the exception, with no sender.
                this.LoadingError(parameters, exception);
            }
        }

        /// <summary>
        /// Event data of the loading events. The one-argument constructor marks the Pre phase with
        /// a zero loading time; the two-argument one marks the Post phase.
        /// </summary>
        public class LoadingEventArgs : EventArgs
        {
            private readonly LevelArguments parameters;
            private readonly TimeSpan loadingTime;

            /// <summary>
            /// Before the level is built (Pre), or once it is (Post, with the loading time).
            /// </summary>
            public enum eType
            {
                Pre,
                Post
            }

            public LevelArguments Parameters { get; }
            public TimeSpan LoadingTime { get; }
            public eType Phase { get; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LoadingEventArgs(LevelArguments parameters)
            {
                this.Parameters = parameters;
                this.Phase = eType.Pre;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LoadingEventArgs(LevelArguments parameters, TimeSpan loadingTime)
            {
                this.Parameters = parameters;
                this.LoadingTime = loadingTime;
                this.Phase = eType.Post;
            }

            /// <summary>
            /// The loading starts: the level is not built yet.
            /// </summary>
            public bool Start => Phase == eType.Pre;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToStream(Stream stream, string fileName)
        {
            using (ProfilerWorldEvents.SaveToStream(this))
            {
                // The whole tree from the root object is written as one document named after the
                // file, in the PC target format.
                var serializer = new TemplateSerializer(stream, TemplateSerializer.TargetDevice.PC);
                var document = new TObjectDocument(fileName, this.GetRootObject());
                document.Write(serializer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string fileName)
        {
            using (ProfilerWorldEvents.SaveToFile(this))
            {
                // FileMode.Create replaces an existing file; the stream is closed after writing.
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    this.SaveToStream(stream, fileName);
            }
        }

        /// <summary>
        /// Called by CloseHandle while the native world still exists. It unhooks the application
        /// events, releases Scene.Root when it points to this world, stops and destroys every
        /// group, and unregisters the command queue under its lock. It then clears the groups and
        /// the global components.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void World_Disposing()
        {
            AppLifecycle.ApplicationResumed -= this.OnAppResumed;
            AppLifecycle.ApplicationWindowFocusGained -= this.OnAppFocusGained;
            AppLifecycle.ApplicationMinimized -= this.OnAppMinimized;
            AppLifecycle.ApplicationWindowFocusLost -= this.OnAppFocusLost;
            if (Scene.Root == this)
            {
                Scene.Root = null;
            }

            foreach (var componentGroup in this.Groups)
            {
                componentGroup.Stop();
                componentGroup.Destroy();
            }

            lock (NativeCommandQueue.worldCommandQueues)
            {
                NativeCommandQueue.worldCommandQueues.Remove(this);
            }

            this.ClearGroups();
            this.ClearGlobalComponentCache();
            // Pools are destroyed here only when no level was ever loaded into this world.
            if (this.levelPath == null)
            {
                DestroyPools();
            }

            TimelineManager.DisposeTimelines();
            // The three scene-loading events lose their subscribers; LoadingError keeps its own.
            this.LoadingScene = null;
            this.PreLoadingScene = null;
            this.LoadedScene = null;
        }

        /// <summary>
        /// HideLoadingMenu raises PreLoadingScene; LoadingScene is raised before a level load and
        /// LoadedScene after a successful one. InitializeOrdering subscribes to LoadedScene to
        /// flush the groups.
        /// </summary>
        public event EventHandler<LoadingEventArgs> PreLoadingScene;
        public event EventHandler<LoadingEventArgs> LoadingScene;
        public event EventHandler<LoadingEventArgs> LoadedScene;

        public event Action<LevelArguments, Exception> LoadingError;

        public LevelArguments CurrentLevelArguments { get { return this.currentLevelArguments; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.currentLevelArguments = value; } }
        #endregion

        #region Ordering implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeOrdering()
        {
            this.groupTables = new ConcurrentDictionary<Type, ComponentGroupTable>();
            // The cache's factory builds a new group bound to this world from the key's query and
            // options. Keys are compared with the key's own equality comparer.
            this.groups = new ConcurrentCache<ComponentGroup.Key, ComponentGroup>(key => new ComponentGroup(this, key.Query, key, key.Options), new ComponentGroup.Key.EqualityComparer());
            // The built-in groups: the components whose type overrides each per-frame hook.
            var methodGroupOptions = ComponentGroupOptions.ActiveOnly | ComponentGroupOptions.Ordered | ComponentGroupOptions.Permanent;
            this.updateMethodGroup = this.GetMethodGroup(nameof(Component.OnUpdate), methodGroupOptions);
            this.physicsUpdateMethodGroup = this.GetMethodGroup(nameof(Component.OnPhysicsUpdate), methodGroupOptions);
            this.postUpdateMethodGroup = this.GetMethodGroup(nameof(Component.OnPostUpdate), methodGroupOptions);
            this.constantUpdateMethodGroup = this.GetMethodGroup(nameof(Component.OnConstantUpdate), methodGroupOptions);
            this.editorUpdateMethodGroup = this.GetMethodGroup(nameof(Component.OnEditorUpdate), methodGroupOptions);
            this.beforeRenderMethodGroup = this.GetMethodGroup(nameof(Component.OnBeforeRender), methodGroupOptions);
            this.renderMethodGroup = this.GetMethodGroup(nameof(Component.OnRender), methodGroupOptions);
            this.postRenderMethodGroup = this.GetMethodGroup(nameof(Component.OnPostRender), methodGroupOptions);
            this.beginRenderLayerMethodGroup = this.GetMethodGroup(nameof(Component.OnBeginRenderLayer), methodGroupOptions);
            this.endRenderLayerMethodGroup = this.GetMethodGroup(nameof(Component.OnEndRenderLayer), methodGroupOptions);
            // Component additions and removals anywhere in the tree keep group membership current.
            this.AnyComponentAdded += (w, e) => this.OnGroupComponentAdded(e.Component);
            this.AnyComponentRemoved += (w, e) => this.OnGroupComponentRemoved(e.Component);
            // An object joining or leaving the tree brings or takes its components (and those of
            // its children) with it.
            this.AnyObjectAdded += (w, e) => this.OnGroupObjectChanged(e.Item, true);
            this.AnyObjectRemoved += (w, e) => this.OnGroupObjectChanged(e.Item, false);
            // After a level loads, six built-in groups bring their local collections up to date
            // when dirty. The post-update, constant-update, before-render and post-render groups
            // are not flushed here.
            this.LoadedScene += (w, e) =>
            {
                this.updateMethodGroup.flushToLocalCollection(ifDirty: true);
                this.physicsUpdateMethodGroup.flushToLocalCollection(ifDirty: true);
                this.editorUpdateMethodGroup.flushToLocalCollection(ifDirty: true);
                this.renderMethodGroup.flushToLocalCollection(ifDirty: true);
                this.beginRenderLayerMethodGroup.flushToLocalCollection(ifDirty: true);
                this.endRenderLayerMethodGroup.flushToLocalCollection(ifDirty: true);
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentActiveChanged(object sender, Component.StatusChangedArgs e)
        {
            var component = (Component)sender;
            // Only changes of the active state matter; other status changes are ignored.
            if (!e.ActiveChanged) return;
            if (component.Active) this.OnGroupComponentAdded(component);
            // Turned inactive, it leaves the groups but stays grouped with its monitor, so that it
            // joins them again when it turns active, and drops the monitor when it leaves the world.
            else this.OnGroupComponentRemoved(component, leaving: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentAdded(Component component)
        {
            // The component is tracked and its status handler attached even while it is inactive.
            // Removing the handler before adding it keeps a single subscription when this runs
            // again for the same component.
            this.groupedComponents.Add(component);
            component.OnStatusChanged -= this.OnGroupComponentActiveChanged;
            component.OnStatusChanged += this.OnGroupComponentActiveChanged;
            if (component is IUngroupableComponent ungroupable)
            {
                ungroupable.GroupMembershipChanged -= this.OnUngroupableMembershipChanged;
                ungroupable.GroupMembershipChanged += this.OnUngroupableMembershipChanged;
            }

            // Inactive components join no group until they turn active.
            if (!component.Active) return;

            // Known types use their prebuilt table. For the first active component of a new type,
            // the dictionary indexer throws KeyNotFoundException, and the catch builds that type's
            // table.
            try { this.groupTables[component.GetType()].Visit(component, this.World_GroupMembershipChanged); }
            catch (KeyNotFoundException)
            {
                ComponentGroupTable table;

                var componentGroups = new List<ComponentGroup>();
                var componentType = component.GetType();
                foreach (var group in this.groups.Values)
                {
                    // Every existing group whose query accepts the type takes the component, and a
                    // Join is dispatched for each. The local collection is assigned at once unless
                    // the world is paused.
                    if (group.Query(componentType))
                    {
                        componentGroups.Add(group);
                        group.Add(component, forceAssignLocalCollection: this.paused == false);
                        group.DispatchSync(component, GroupMembershipChangedEventArgs.Join);
                    }
                }

                // TryAdd keeps whichever table was stored first; the table built here is still
                // visited for this component.
                this.groupTables.TryAdd(componentType, table = ComponentGroupTable.Create(this, componentType, componentGroups));
                table.Visit(component, this.World_GroupMembershipChanged);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupObjectChanged(GameObject gameObject, bool added)
        {
            // The object and all its descendants are copied into an array, as is each object's
            // component list, so the changes below cannot disturb the iteration.
            foreach (var obj in new[] { gameObject }.Concat(gameObject.Descendants).ToArray())
            {
                foreach (var component in obj.Components.ToArray())
                {
                    // Adding skips components already tracked and removing skips untracked ones,
                    // so repeated object events do not add or remove twice.
                    if (added && !this.groupedComponents.Contains(component))
                        this.OnGroupComponentAdded(component);
                    else if (!added && this.groupedComponents.Contains(component))
                        this.OnGroupComponentRemoved(component);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_GroupMembershipChanged(Component component, ComponentGroup group)
        {
            // In both branches the component ends up in the group, the world's local hook lists
            // are updated for the built-in groups, and a Join is dispatched.
            if (group.Contains(component))
            {
                this.OnGroupLocalMembershipChanged(component, group);
                group.DispatchSync(component, GroupMembershipChangedEventArgs.Join);
            }
            else
            {
                group.Add(component, forceAssignLocalCollection: this.paused == false);
                this.OnGroupLocalMembershipChanged(component, group);
                group.DispatchSync(component, GroupMembershipChangedEventArgs.Join);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentRemoved(Component component, bool leaving = true)
        {
            // leaving is false when a component only turns inactive. It then stays tracked and
            // keeps its status handler, so turning active again rejoins its groups.
            if (leaving)
                this.groupedComponents.Remove(component);
            var counterCheck = false;

            ComponentGroupTable table;
            // A type with no table never joined any group, so there is nothing to remove.
            if (this.groupTables.TryGetValue(component.GetType(), out table))
            {
                if (leaving)
                    component.OnStatusChanged -= this.OnGroupComponentActiveChanged;
                if (component is IUngroupableComponent ungroupable)
                    ungroupable.GroupMembershipChanged -= this.OnUngroupableMembershipChanged;

                // Groups of the table that do not hold the component are skipped. Each group that
                // does removes it and dispatches a Leave.
                foreach (var group in table.Groups)
                {
                    counterCheck = group.Contains(component);
                    if (!counterCheck)
                    {
                        continue;
                    }

                    group.Remove(component);
                    group.DispatchSync(component, GroupMembershipChangedEventArgs.Leave);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupLocalMembershipChanged(Component component, ComponentGroup group)
        {
            // Maps the six built-in groups that have local hooks to their handlers; any other
            // group causes nothing here.
            if (group == this.updateMethodGroup) this.OnUpdateMethodGroupLocalMembershipChanged(component);
            else if (group == this.physicsUpdateMethodGroup) this.OnPhysicsUpdateMethodGroupLocalMembershipChanged(component);
            else if (group == this.editorUpdateMethodGroup) this.OnEditorUpdateMethodGroupLocalMembershipChanged(component);
            else if (group == this.renderMethodGroup) this.OnRenderMethodGroupLocalMembershipChanged(component);
            else if (group == this.beginRenderLayerMethodGroup) this.OnBeginRenderLayerMethodGroupLocalMembershipChanged(component);
            else if (group == this.endRenderLayerMethodGroup) this.OnEndRenderLayerMethodGroupLocalMembershipChanged(component);
        }

        /// <summary>
        /// A live view of the cached groups, not a copy.
        /// </summary>
        public IEnumerable<ComponentGroup> Groups { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.groups.Values; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentGroupCreated(ComponentGroup group)
        {
            // A new group starts. Unless the world is paused, its local collection is then filled
            // in full at once, before ComponentGroupAdded subscribers see it.
            group.Start();
            if (!this.paused)
            {
                group.flushToLocalCollection(ifDirty: false);
            }

            this.componentGroupAdded?.Invoke(group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGroups()
        {
            // Stops and destroys every group, then empties the cache and the type tables and drops
            // the built-in group fields.
            foreach (var group in this.groups.Values)
            {
                group.Stop();
                group.Destroy();
            }

            this.groups.Clear();
            this.groupTables.Clear();

            this.updateMethodGroup = null;
            this.postUpdateMethodGroup = null;
            this.constantUpdateMethodGroup = null;
            this.editorUpdateMethodGroup = null;
            this.beforeRenderMethodGroup = null;
            this.renderMethodGroup = null;
            this.postRenderMethodGroup = null;
            this.beginRenderLayerMethodGroup = null;
            this.endRenderLayerMethodGroup = null;
        }

        /// <summary>
        /// Raised by OnComponentGroupCreated once the new group has started.
        /// </summary>
        public event Action<ComponentGroup> ComponentGroupAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.componentGroupAdded += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.componentGroupAdded -= value;
            }
        }

        /// <summary>
        /// Raised by RemoveComponentGroup after the group is stopped and destroyed; ClearGroups
        /// does not raise it.
        /// </summary>
        public event Action<ComponentGroup> ComponentGroupRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.componentGroupRemoved += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.componentGroupRemoved -= value;
            }
        }
        #endregion

        #region Physics implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePhysics()
        {
            // Three profiled stages in order: transforms are handed to native, native
            // transformations are updated, then the component physics updates run.
            var collectShapes = Profiler.UpdatePhysics.Start("Collect Shapes");
            this.CollectShapes();
            collectShapes.Dispose();

            var fixedUpdateShapes = Profiler.UpdatePhysics.Start("Fixed Update Shapes");
            this.FixedUpdateShapes();
            fixedUpdateShapes.Dispose();

            var fixedUpdate = Profiler.UpdatePhysics.Start("UpdatePhysics");
            this.FixedUpdatePhysics();
            fixedUpdate.Dispose();

            // The profiler receives the frame number before it is incremented, so the first step
            // reports 0.
            Profiler.UpdatePhysics.PhysicsFrame(this.physicsFrame);
            ++this.physicsFrame;
        }

        public bool SupportsLegacyColliders { [MethodImpl(MethodImplOptions.NoInlining)] set { this.supportsLegacyColliders = value; } }

        #endregion

        #region Pool implementation
        /// <summary>
        /// A pool requested by EnqueuePoolSetup: its template, its growth step and its maximum
        /// size.
        /// </summary>
        private struct PoolSetupInfo
        {
            public TObject Template;
            public int Increment;
            public int MaxSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogGameObjectPools()
        {
            // Logs each pool's total size and the sum over all pools; does nothing when no pool
            // exists.
            if (this.gameObjectPools != null)
            {
                var poolEnumerator = this.gameObjectPools.GetEnumerator();
                Log.Info("Logging total pools");
                int itemCount = 0;

                while (poolEnumerator.MoveNext())
                {
                    if (poolEnumerator.Current.Value != null)
                    {
                        Log.Info("Total in Pool: " + poolEnumerator.Current.Value.totalSize + " Pool: " + poolEnumerator.Current.Key.Name);

                        itemCount += poolEnumerator.Current.Value.totalSize;
                    }
                }

                Log.Info("Total pool item: " + itemCount);
            }

            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResetPools()
        {
            // Stops and removes every pool; removing entries while enumerating is allowed for a
            // ConcurrentDictionary. The map is then set to null, so the next RegisterPool starts a
            // new one.
            running = true;
            this.poolSetupQueue.Clear();

            if (this.gameObjectPools != null)
            {
                var poolEnumerator = this.gameObjectPools.GetEnumerator();

                while (poolEnumerator.MoveNext())
                {
                    if (poolEnumerator.Current.Value != null)
                    {
                        poolEnumerator.Current.Value.Stop();
                        RemovePool(poolEnumerator.Current.Key);
                    }
                }
            }

            this.gameObjectPools = null;
        }
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CleanPools()
        {
            // Runs only while pools exist and running is false. Live pools update. A destroyed
            // pool is removed and enumeration starts again from the first pool, so pools already
            // updated in this call update again. A removal that fails ends the call.
            if (this.gameObjectPools != null && running == false)
            {
                var poolEnumerator = this.gameObjectPools.GetEnumerator();

                while (poolEnumerator.MoveNext())
                {
                    if (!poolEnumerator.Current.Value.Destroyed)
                    {
                        poolEnumerator.Current.Value.Update();
                    }
                    else
                    {
                        if (RemovePool(poolEnumerator.Current.Key) == false)
                            return;
                        poolEnumerator = this.gameObjectPools.GetEnumerator();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DestroyPools()
        {
            // Stops and drops every pool together with the setup queue. World_Disposing calls this
            // when no level was loaded.
            running = false;

            this.ResetPools();
            this.ClearPoolSetupQueue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnqueuePoolSetup(TObject template, int increment, int max)
        {
            var poolSetup = new PoolSetupInfo
            {
                Template = template,
                Increment = increment,
                MaxSize = max
            };

            // Only queued here; no pool exists until LoadQueuedPools runs.
            this.poolSetupQueue.Add(poolSetup);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadQueuedPools()
        {
            // The queue is not emptied here, so a second call registers the same entries again;
            // the GetOrAdd in RegisterPool keeps the first pool for each template.
            foreach (var poolSetup in this.poolSetupQueue)
            {
                RegisterPool(poolSetup.Template, poolSetup.Increment, poolSetup.MaxSize);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearPoolSetupQueue()
        {
            this.poolSetupQueue.Clear();
        }
        #endregion

        #region Render Implementation
        public GameSynchronizationContext RenderContext { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public SemaphoreSlim RenderMutex { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.renderMutex; } }
        public IWorldRenderer Renderer { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(RenderInfo renderInfo, RenderTarget target, RenderFilter filter = RenderFilter.All, GameObject root = null)
        {
            // Rendering waits on the level-loading guard and returns when there is no native
            // world. The native command queue is flushed before BeforeRender, so queued native
            // work is applied before the frame is prepared.
            using (this.levelLoading.WaitReadOnlyGuard())
            {
                if (Unhandled())
                    return;

                this.FlushNativeQueue();
                this.BeforeRender(renderInfo);

                // While the frame is drawn, the queue dictionary is locked, the world's queue is
                // guarded and the render mutex is held for reading.
                lock (NativeCommandQueue.worldCommandQueues)
                using (NativeCommandQueue.worldCommandQueues[this].CreateGuard())
                {
                    using (this.renderMutex.ReadOnlyGuard())
                    {
                        using (DiagnoseUtils.SyncContextBlock())
                        {
                            // Each culling layer is drawn with the culling state set on the info
                            // and on the camera; the info's state is then cleared and the native
                            // work queue swapped. The default layer follows with both states reset
                            // and one more swap.
                            foreach (var cullingLayer in renderInfo.CullingLayers)
                            {
                                renderInfo.CurrentCullingLayer = cullingLayer;
                                renderInfo.SetState(renderInfo.CullingState);
                                renderInfo.Camera.SetState(renderInfo.CullingState);

                                this.Render(target, renderInfo.Camera, filter, root, cullingLayer);
                                renderInfo.SetState(default(RenderInfo.State));
                                this.SwapRenderWorkQueue_private();
                            }

                            renderInfo.ResetState();
                            renderInfo.Camera.SetState();
                            this.Render(target, renderInfo.Camera, filter, root, RenderLayer.Default);

                            this.SwapRenderWorkQueue_private();
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(RenderInfo renderInfo, RenderFilter filter = RenderFilter.All)
        {
            // Draws to the main target.
            this.Render(renderInfo, RenderTarget.Main, filter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(RenderFilter filter = RenderFilter.All)
        {
            // Uses the RenderInfo from the last BeforeRender, which OnEndRender resets to default.
            this.Render(this.RenderInfo, RenderTarget.Main, filter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(RenderTarget target, CameraComponent camera, RenderFilter filter = RenderFilter.Scene3D, GameObject root = null)
        {
            // A single default-layer pass with the given camera. BeforeRender is not called, so no
            // before-render hooks run and RenderInfo keeps its current value.
            using (this.levelLoading.WaitReadOnlyGuard())
            {
                if (Unhandled())
                    return;

                this.FlushNativeQueue();
                lock (NativeCommandQueue.worldCommandQueues)
                using (NativeCommandQueue.worldCommandQueues[this].CreateGuard())
                {
                    using (this.renderMutex.ReadOnlyGuard())
                    {
                        using (DiagnoseUtils.SyncContextBlock())
                        {
                            this.Render(target, camera, filter, root, RenderLayer.Default);
                            this.SwapRenderWorkQueue_private();
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BeforeRender(RenderInfo renderInfo)
        {
            // RenderInfo stays set until OnEndRender, which the native end-of-render callback
            // triggers, so the post-render and render-layer hooks read the same info.
            RenderInfo = renderInfo;

            using (this.levelLoading.WaitReadOnlyGuard())
            {
                var mainCamera = renderInfo.Camera;
                // The camera's filter mask and opaque sorting method are copied into the native
                // world for this frame.
                this.RenderFilterMask = mainCamera.RenderFilterMask;
                this.OpaqueSortingMethod = mainCamera.OpaqueSortingMethod;

                var timeS = renderInfo.RenderDeltaTime.Seconds;

                // Destroyed components are removed in place and the index is stepped back. With A,
                // a destroyed B and C, B is removed at index 1, i goes back to 0 and then to 1,
                // which is now C.
                for (int i = 0; i < this.beginRenderComponents.Count; ++i)
                {
                    var component = this.beginRenderComponents[i];
                    if (component.Destroyed == false)
                    {
                        component.OnBeforeRender(renderInfo);
                    }
                    else
                    {
                        this.beginRenderComponents.RemoveAt(i);
                        --i;
                    }
                }

                // lock takes the SemaphoreSlim object's monitor, which is separate from the
                // semaphore's own count.
                lock (this.renderMutex)
                {
                    this.UpdateRenderSceneManager_private(mainCamera.Self, timeS);

                    // The render list is sorted for the default layer only when there is a culling
                    // state.
                    if (!renderInfo.CullingState.Empty)
                    {
                        this.SetSharedFrustumCullerActive(true);

                        this.Renderer.SortRenderList(mainCamera, renderInfo, RenderLayer.Default);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeginRender()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnEndRender()
        {
            // Post-render hooks run with the frame's RenderInfo and prune destroyed components as
            // BeforeRender does; the info is then cleared.
            for (int i = 0; i < this.endRenderComponents.Count; ++i)
            {
                var component = this.endRenderComponents[i];
                if (component.Destroyed == false)
                {
                    component.OnPostRender(this.RenderInfo);
                }
                else
                {
                    this.endRenderComponents.RemoveAt(i);
                    --i;
                }
            }

            this.RenderInfo = default;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRenderLoading()
        {
            if (this.levelLoading.CurrentCount == 0 && !(this.Context is GameSynchronizationContext))
            {
                return; // Loading process has relocated to main thread.
            }

            // Called by the native loading-render callback; the renderer draws the loading screen.
            this.Renderer.RenderLoading();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeginRenderLayer(int renderLayer)
        {
            // The layer number is not used. Every listed component gets the hook with the current
            // RenderInfo.
            for (int i = 0; i < this.beginRenderLayerComponents.Count; ++i)
            {
                var component = this.beginRenderLayerComponents[i];
                if (component.Destroyed == false)
                {
                    component.OnBeginRenderLayer(this.RenderInfo);
                }
                else
                {
                    this.beginRenderLayerComponents.RemoveAt(i);
                    --i;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnEndRenderLayer(int renderLayer)
        {
            for (int i = 0; i < this.endRenderLayerComponents.Count; ++i)
            {
                var component = this.endRenderLayerComponents[i];
                if (component.Destroyed == false)
                {
                    component.OnEndRenderLayer(this.RenderInfo);
                }
                else
                {
                    this.endRenderLayerComponents.RemoveAt(i);
                    --i;
                }
            }
        }

        internal RenderInfo RenderInfo { get { return this.renderInfo; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.renderInfo = value; } }

        public CameraComponent MainCamera
        {
            get { return this.mainCamera; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mainCamera = value;
                // The field is set first. A null value then throws at Self, so neither the native
                // camera nor the event changes.
                this.SetActiveCamera_private(this.mainCamera.Self);
                this.activeCameraChanged?.Invoke(this, new SetActiveCameraEventArgs());
            }
        }

        /// <summary>
        /// Raised by the MainCamera setter after the native camera is set; the args carry no data.
        /// </summary>
        public event EventHandler<SetActiveCameraEventArgs> OnActiveCameraChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.activeCameraChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.activeCameraChanged -= value;
            }
        }

        public class SetActiveCameraEventArgs : EventArgs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SetActiveCameraEventArgs()
            {
            }
        }


        /// <summary>
        /// Static per-layer hooks for code outside any world, called after the world's own
        /// component hooks.
        /// </summary>
        public delegate void RenderLayerHandler(int renderLayer);
        public delegate void RenderLayerHandlerCallback(nint world, int renderLayer);

        public static RenderLayerHandler BeginRenderLayer;
        public static RenderLayerHandler EndRenderLayer;

        /// <summary>
        /// These static fields keep the delegates handed to native code reachable for the life of
        /// the type, which function pointers made from them require.
        /// </summary>
        static RenderLayerHandlerCallback BeginRenderLayerCallback;
        static RenderLayerHandlerCallback EndRenderLayerCallback;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(RenderLayerHandlerCallback))]
        static void _BeginRenderLayer(nint worldHandle, int renderLayer)
        {
            // The world is found by its native handle; the indexer throws when Start has not
            // registered it.
            World world = nativeWorlds[worldHandle];
            world.OnBeginRenderLayer(renderLayer);
            BeginRenderLayer?.Invoke(renderLayer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(RenderLayerHandlerCallback))]
        static void _EndRenderLayer(nint worldHandle, int renderLayer)
        {
            World world = nativeWorlds[worldHandle];
            world.OnEndRenderLayer(renderLayer);
            EndRenderLayer?.Invoke(renderLayer);
        }

        /// <summary>
        /// The render layers of a scene node, as SceneNodeUserData.RenderLayers takes them: the
        /// layer's name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BitMask(RenderLayer renderLayer)
        {
            // Enum.ToString gives the member name, or the number when no member has that value:
            // 8000 gives "FirstPerson" and 5 gives "5".
            return renderLayer.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BitMask(int renderLayer)
        {
            return BitMask((RenderLayer)renderLayer);
        }

        public enum RenderLayer
        {
            /// <summary>
            /// Passed to native as its int value, in the Render_private argument named matTechMap.
            /// </summary>
            RegisterOnly            = -32768,
            EditorOutline           = -20000,
            Deferred                = -16384,
            PostProcessSetup        = -16383,
            Background              = -4000,
            Culling                 = -2111,
            Default                 = 0,
            Depth                   = 64,
            Outline                 = 4000,
            FirstPerson             = 8000,
            CameraLens              = 8100,
            Hud3d                   = 8200,
            EditorOnly              = 8900,
            PostProcess             = 9000,
            Menu                    = 10000,
            EditorOverlay           = 11000
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TakeScreenshot(CameraComponent camera, string fileName, int width = 4096, int height = 0, bool menuVisible = false)
        {
            Log.Assert(camera != null);
            // Width and height go to the renderer unchanged; the camera must not be null.
            this.Renderer.TakeScreenShot(camera, fileName, width, height, menuVisible);
        }
        #endregion

        #region PostProcess

        public delegate void OnBeginRenderFunction(nint world);
        public delegate void OnEndRenderFunction(nint world);
        public delegate void OnRenderLoadingFunction(nint world);

        public delegate void OnBeginPostProcessFunction(nint world, nint target);
        public delegate void OnEndPostProcessFunction(nint world);

        public delegate void OnSplashScreenCompleted();

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnBeginRenderFunction))]
        static void _OnBeginRender(nint worldHandle)
        {
            World world = nativeWorlds[worldHandle];
            world.OnBeginRender();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnEndRenderFunction))]
        static void _OnEndRender(nint worldHandle)
        {
            World world = nativeWorlds[worldHandle];
            world.OnEndRender();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnRenderLoadingFunction))]
        static void _OnRenderLoading(nint worldHandle)
        {
            World world = nativeWorlds[worldHandle];
            world.OnRenderLoading();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnBeginPostProcessFunction))]
        static void _OnBeginPostProcess(nint worldHandle, nint targetHandle)
        {
            World world = nativeWorlds[worldHandle];
            // Wraps the native target handle in a new managed RenderTarget.
            RenderTarget target = RenderTarget.New();
            target.InitSelf(targetHandle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnEndPostProcessFunction))]
        static void _OnEndPostProcess(nint worldHandle)
        {
            World world = nativeWorlds[worldHandle];
        }
        #endregion

        #region Play Mode
        [MethodImpl(MethodImplOptions.NoInlining)]
        static World()
        {
            // Runs before any World exists, so every callback and static hook is already set when
            // Start hands them to native code.
            _OnBeginRenderDelegate = _OnBeginRender;
            _OnEndRenderDelegate = _OnEndRender;
            _OnRenderLoadingDelegate = _OnRenderLoading;
            _OnBeginPostProcessDelegate = _OnBeginPostProcess;
            _OnEndPostProcessDelegate = _OnEndPostProcess;

            BeginRenderLayer = new RenderLayerHandler(OnBeginRenderLayerStatic);
            BeginRenderLayerCallback = _BeginRenderLayer;

            EndRenderLayer = new RenderLayerHandler(OnEndRenderLayerStatic);
            EndRenderLayerCallback = _EndRenderLayer;
        }

        #region Native callback delegates
        static OnBeginRenderFunction _OnBeginRenderDelegate;
        static OnEndRenderFunction _OnEndRenderDelegate;
        static OnRenderLoadingFunction _OnRenderLoadingDelegate;

        static OnBeginPostProcessFunction _OnBeginPostProcessDelegate;
        static OnEndPostProcessFunction _OnEndPostProcessDelegate;
        #endregion

        /// <summary>
        /// Maps native handles to worlds for the static callbacks; Start adds the entry.
        /// </summary>
        static ConcurrentDictionary<nint, World> nativeWorlds = new ConcurrentDictionary<nint, World>();

        public PlayMode PlayMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.playMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only a change counts. Any mode other than Stopped calls Start, which does
                // nothing when the world is already started, so switching between two running
                // modes only raises the event. Stopped calls Stop. The event follows with the
                // previous and the new mode.
                if (this.playMode != value)
                {
                    var previousMode = this.playMode;
                    this.playMode = value;
                    if (value != PlayMode.Stopped)
                    {
                        this.Start();
                    }
                    else
                    {
                        this.Stop();
                    }

                    this.OnPlayModeChanged(previousMode, this.playMode);
                }
            }
        }

        /// <summary>
        /// Raised after Start or Stop has run for the new mode.
        /// </summary>
        public event EventHandler<PlayModeChangedEventArgs> PlayModeChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                this.playModeChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.playModeChanged -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPlayModeChanged(PlayMode previousMode, PlayMode mode)
        {
            PlayModeChangedEventArgs e = new PlayModeChangedEventArgs();
            e.PreviousMode = previousMode;
            e.PlayMode = mode;
            if (this.playModeChanged != null)
            {
                this.playModeChanged(this, e);
            }
        }

        public bool IsRunning { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Start()
        {
            // Does nothing without a native world or when the world is already started.
            if (Unhandled())
                return;

            if (this.started)
                return;

            // The world is registered before the callbacks are installed, so a callback that
            // arrives at once can find it.
            nativeWorlds[this.self] = this;

            this.SetOnBeginPostProcess_private(_OnBeginPostProcessDelegate);
            this.SetOnEndPostProcess_private(_OnEndPostProcessDelegate);
            this.SetOnBeginRender_private(_OnBeginRenderDelegate);
            this.SetOnEndRender_private(_OnEndRenderDelegate);
            this.SetOnRenderLoading_private(_OnRenderLoadingDelegate);

            this.SetRenderLayerHandlerCallbacks(BeginRenderLayerCallback, EndRenderLayerCallback);

            // Headless worlds skip the loading screen.
            if (!this.headless)
            {
                this.Renderer.RenderLoading();
            }

            this.LogUnrootedObjects();
            // The Start event goes through the whole tree inside InStart. started is set only
            // afterwards, so Start handlers still see Started as false.
            this.inStart++;
            {
                var args = new StartEventArgs { Level = true, World = true };
                this.DiliverRoutedEvent(Engine.Start.On, args);
            }
            this.inStart--;
            this.started = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Stop()
        {
            // Does nothing unless started. The Stop event goes through the tree inside InStop.
            // Then, unless the world is disposed, the root's children are removed, followed by one
            // animation step and a transform synchronization.
            if (this.started)
            {
                this.inStop++;
                {
                    this.DiliverRoutedEvent(Engine.Stop.On, new StopEventArgs());
                }
                this.inStop--;
                this.LogUnrootedObjects();

                if (!this.disposed)
                {
                    if (this.root != null)
                    {
                        this.root.RemoveAllChildren();
                    }

                    this.UpdateAnimations();
                    this.SynchronizeTransformations_private();
                }

                this.started = false;
            }
        }
        #endregion

        #region Child updates
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("LOG_UNROOTED_OBJECTS")]
        internal void AddUnrootedObject(GameObject gameObject, string previousPath)
        {
            // Compiled out without LOG_UNROOTED_OBJECTS. The set is made on first use with a
            // reference comparer.
            if (this.unrootedObjects == null)
            {
                this.unrootedObjects = new HashSet<ObjectRootInfo>(new Internal.TReferenceComparer<ObjectRootInfo>());
            }

            this.unrootedObjects.Add(new ObjectRootInfo(gameObject, previousPath));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("LOG_UNROOTED_OBJECTS")]
        internal void RemoveUnrootedObject(GameObject gameObject)
        {
            if (this.unrootedObjects != null)
            {
                // Every record for the object is removed, whatever its previous path.
                this.unrootedObjects.RemoveWhere(item => item.GameObject == gameObject);
            }
        }
        #endregion
        #region Debugging

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogUnrootedObjects()
        {
            // Logs each recorded object as an error with its creation trace, then drops the whole
            // set.
            if (this.unrootedObjects != null)
            {
                foreach (var rootInfo in this.unrootedObjects)
                {
                    Log.Error("World", string.Format("GameObject {0} was created but has no root GameObject.. have you missed adding it under world.Root?\nObject was created at:\n{1}", rootInfo.GameObject.Path, rootInfo.StackTrace));
                }

                this.unrootedObjects = null;
            }
        }

        public bool Started { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.started; } }
        internal bool Disposed { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.disposed; } }
        #endregion
        #region Init Components

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitWorldComponents()
        {
            // Starts a fresh set of processed types.
            this.processedComponentTypes = new HashSet<Type>();

            // Objects and components added to this world create the systems they require, and the
            // type of each added component gets its global entry.
            this.AnyObjectAdded += (w, e) => this.CreateRequiredSystems(e.Item);
            this.AnyComponentAdded += (w, e) => this.CreateRequiredSystems(e.Component);
            this.AnyComponentAdded += (w, e) => this.AddGlobalComponent(e.Component.GetType());

            // These events are static and fire for every world, so each handler acts only for
            // objects of this world.
            GameObject.LoadedScene += (go, prefab, template) =>
            {
                if (go.World == this)
                {
                    this.CreateRequiredSystems(go);
                    foreach (var component in go.GetComponents())
                        this.CreateRequiredSystems(component);
                }
            };

            Component.LoadedScene += (c, t) =>
            {
                if (c.GameObject?.World == this)
                {
                    this.CreateRequiredSystems(c);
                    foreach (var component in c.GameObject.GetComponents())
                        this.CreateRequiredSystems(component);
                }
            };

            // Collects the component-system attribute of each component type as its description
            // initializes. A later attribute for the same type replaces the earlier one.
            TypeDescription.TypeDescriptionInitialized += type =>
            {
                if (TypeUtils.IsDerivedFrom(type.Type, typeof(Component)))
                {
                    ComponentSystemAttribute attribute;
                    if (type.GetAttribute(out attribute))
                    {
                        var attr = attribute as ComponentSystemAttribute;
                        if (attr != null)
                        {
                            this.allComponentSystems[type.Type] = attr;
                        }
                    }
                }
            };

            // Root is replaced by a new object named "scene"; the "root" object made in the
            // constructor is no longer Root.
            this.Root = new GameObject(this, "scene");
            var prefab = this.worldComponents;

            // The level components start as the world components template, which may be null;
            // InitLevelComponents then builds a default one.
            this.levelComponents = prefab;

            // If any known system is global, the level components are built now. The children this
            // adds to Root are removed again below, and the constructor's own InitLevelComponents
            // call follows.
            if (AllComponentSystems != null)
            {
                bool found = false;

                {
                    foreach (var cs in this.AllComponentSystems.Values)
                    {
                        if (cs.Global)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                    this.InitLevelComponents();
            }
            this.Root.RemoveAllChildren();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitLevelComponents()
        {
            if (this.levelComponents == null)
            {
                // With no prefab given, a default level template is built at
                // "World/Level.prefab.json".
                // The name goes first: renaming a template whose declared type equals its old
                // name (both none here) drops its type entry.
                this.levelComponents = new TObjectAsset();
                // Create a root to hold everything.
                this.levelComponents.Name = "level";
                this.levelComponents.Type = typeof(GameObject);
                this.levelComponents.Path = "World/Level.prefab.json";
                this.levelComponents.Initialize();
            }

            // Each known system gets a "<Type>Layer" object under the path "<level
            // path>/System/<name>". With the default level and a system type Foo, the path is
            // "World/Level.prefab.json/System/FooLayer". Only global systems get a child of their
            // own type and are added to the level.
            foreach (var componentSystem in AllComponentSystems ?? new Dictionary<Type, ComponentSystemAttribute>())
            {
                var object_ = new TObjectAsset();
                object_.Name = componentSystem.Key.Name + "Layer";
                object_.Type = typeof(GameObject);
                object_.Path = this.levelComponents.Path + "/" + "System" + "/" + object_.Name;

                object_.Initialize();
                if (componentSystem.Value.Global)
                {
                    var c = new TObjectAsset();
                    c.Type = componentSystem.Key;
                    object_.AddChild(c);
                    this.levelComponents.AddChild(object_);
                }
            }

            // The level template is instantiated here, and the shadow-map and outline-manager
            // types get their global entries before any exclusion pass.
            var levelContent = (GameObject)this.levelComponents.CreateInstance();
            this.AddGlobalComponent(typeof(ShadowMapComponent));
            this.AddGlobalComponent(typeof(OutlineManagerComponent));
            if (GlobalExcludeLayers.Count != 0)
            {
                // Mask of the level content's layer plus each global exclude layer: content on
                // layer 0 with one exclude layer 3 gives 1 | 8 = 9. A shift of an int uses only
                // the low five bits of the count.
                int bit = (1 << levelContent.Layer);
                foreach (var global in GlobalExcludeLayers)
                {
                    var layer = LayerInfo.FromGlobalName(global);
                    bit |= (1 << layer.Layer);
                }

                // Copy of the cached global components, taken before the query below runs.
                var globalComponents = new HashSet<Component>(this.globalComponents.Select(it => it.Value));
                foreach (var componentEntry in from component in levelContent.GetComponentsInChildren<Component>()
                                               where component is GameObject == false && ((bit >> component.GameObject.Layer) & 1) != 0
                                               let globalEntry = this.globalComponents.FirstOrDefault(it => it.Value.GetType() == component.GetType())
                                               where globalEntry.Key != null && component == globalEntry.Value &&
                                               !globalComponents.Contains(component)
                                               group new { component.GameObject, component } by component.GameObject into entry
                                               select entry)
                {
                    // For each selected component, a copy is built from its template without
                    // pooling and moved to the i-th global exclude layer. With IsServer exactly
                    // false, that copy's component is removed and the copy destroyed; otherwise, a
                    // null flag included, the loop stops after the first copy.
                    for (int i = 0; i < componentEntry.Count(); i++)
                    {
                        var component = componentEntry.ElementAt(i).component;
                        var comp = this.CreateAsync(component.Template, options: new CreateOptions { TryCreatePool = false }).Result;
                        var go = comp;
                        LayerInfo layer;
                        // The selector ignores the object's name and returns the i-th global
                        // exclude layer; the loop ends once the object is on that layer.
                        while (TryGetLayer(go, it => LayerInfo.FromGlobalName(GlobalExcludeLayers[i]), out layer) == true)
                        {
                            go.Layer = layer.Layer;
                        }

                        if (this.IsServer == false)
                        {
                            var createdComponent = go.GetComponent(component.GetType());
                            go.RemoveComponent(createdComponent);
                            comp.Destroy();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Without exclude layers, the level content becomes Root's first child. With them, it
            // goes under a "Temp" object placed first.
            if (GlobalExcludeLayers.Count == 0)
            {
                this.Root.InsertChild(0, levelContent);
            }
            else
            {
                this.Root.InsertChild(0, new GameObject(this, "Temp"));
                this.Root.Children[0].AddChild(levelContent);
            }

            // The systems created always, and those made with the world's page (the level content
            // above, which they are put under), stand in the world from its start.
            foreach (var componentSystem in this.AllComponentSystems.ToArray())
            {
                // The Required mode is not listed here; CreateRequiredSystems makes those systems
                // on demand.
                if (componentSystem.Value.CreateMode == ComponentSystemCreationMode.Always || componentSystem.Value.CreateMode == ComponentSystemCreationMode.AlwaysCreate || componentSystem.Value.CreateMode == ComponentSystemCreationMode.ByPage)
                    this.CreateSystem(componentSystem.Key);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGlobalComponentCache()
        {
            // Disposes cached components that implement IDisposable, destroys each one, then
            // empties the cache. Null placeholders are skipped.
            foreach (var globalComponent in this.globalComponents)
            {
                if (globalComponent.Value != null)
                {
                    if (globalComponent.Value is IDisposable)
                    {
                        (globalComponent.Value as IDisposable).Dispose();
                    }

                    globalComponent.Value.Destroy();
                }
            }

            this.globalComponents.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGlobalComponentCache(Type type)
        {
            // Keeps the key but sets its value to null, which turns the entry back into a
            // placeholder. Writing to a ConcurrentDictionary while enumerating it is allowed.
            foreach (var globalComponent in
                from entry in this.globalComponents
                where entry.Key == type
                where entry.Value != null
                select entry)
            {
                if (globalComponent.Value is IDisposable)
                {
                    (globalComponent.Value as IDisposable).Dispose();
                }

                globalComponent.Value.Destroy();

                this.globalComponents[type] = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddGlobalComponent(Type type)
        {
            // Only types not yet processed are considered. First, every global system whose scope
            // the type derives from and that has a layer adds that layer's name, upper-cased, to
            // the static GlobalExcludeLayers; a later call may add it again.
            if (!this.processedComponentTypes.Contains(type))
            {
                foreach (ComponentSystemAttribute componentSystem in from cs in this.AllComponentSystems.Values
                                                                      where cs.Global
                                                                      where TypeUtils.IsDerivedFrom(type, cs.Scope)
                                                                      select cs)
                {
                    if (componentSystem.Layer != 0)
                    {
                        GlobalExcludeLayers.Add(componentSystem.Layer.ToString().ToUpper());
                    }
                }

                // Next, each global system without a layer whose scope matches adds a null
                // placeholder for the type and marks the type processed. A type that matches none
                // stays unprocessed, so the first loop runs again on its next call.
                foreach (var cs in this.AllComponentSystems.Values)
                {
                    if (!cs.Global)
                    {
                        continue;
                    }

                    if (!TypeUtils.IsDerivedFrom(type, cs.Scope))
                    {
                        continue;
                    }

                    if (cs.Layer != 0 || this.globalComponents.ContainsKey(type))
                    {
                        continue;
                    }

                    this.globalComponents.TryAdd(type, null);
                    this.processedComponentTypes.Add(type);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateRequiredSystems(Component component)
        {
            // The component's object gets its timer texts first, whether or not any system is
            // involved.
            TimeManager.AddTimerTexts(component.GameObject);
            // Each Required system the component's type names is made once in the world, under the
            // level components' object, when the first component needing it joins.
            foreach (RequiredSystemAttribute required in component.GetType().GetCustomAttributes(typeof(RequiredSystemAttribute), true))
            {
                ComponentSystemAttribute system;
                // A required system is made only when its own mode is Required, and CreateSystem
                // keeps an existing live one.
                if (this.AllComponentSystems.TryGetValue(required.SystemType, out system) && system.CreateMode == ComponentSystemCreationMode.Required)
                    this.CreateSystem(required.SystemType);
            }
            ComponentSystemAttribute attribute;
            // The attached path runs only for a type with no global entry yet whose own system
            // attribute is marked Attached.
            if (!this.globalComponents.ContainsKey(component.GetType()) && this.AllComponentSystems.TryGetValue(component.GetType(), out attribute) &&
                attribute.Attached)
            {
                var go2Attach = component.GameObject;
                Component systemComponent = null;
                if (this.globalComponents.TryGetValue(component.GetType(), out systemComponent) == false)
                {
                    var comp = this.CreateAsync(component.Template, options: new CreateOptions() { TryCreatePool = false }).Result;
                    var go = comp;

                    long includeBits = 0, excludeBits = 0;

                    // Turns a name into a glob by taking the part after the first "." and then
                    // after the first "-", so "Audio.Main-Music" gives "Music". A level-components
                    // child whose node name contains the glob is instantiated, its include and
                    // exclude components adjust includeBits with layers clamped to 31, and the
                    // instance is detached from its template and destroyed. The selector itself
                    // returns default.
                    Func<string, LayerInfo> getGlob = (it) =>
                    {
                        it = it.Contains(".") ? it.Substring(it.IndexOf(".") + 1) : it;
                        var glob = it.Contains("-") ? it.Substring(it.IndexOf("-") + 1) : it;
                        if (this.levelComponents.Children.FirstOrDefault(it2 => it2.NodeName.Contains(glob)) is TObjectAsset child)
                        {
                            var prefab = child.CreateInstance() as GameObject;
                            var includeLayer = prefab.GetComponent<IncludeLayerComponent>();
                            if (includeLayer != null)
                            {
                                foreach (var l in includeLayer.Objects)
                                {
                                    if (l.Layer > 31)
                                        l.Layer = 31;
                                    // 1L keeps the shift in 64 bits, and the clamp keeps it at bit
                                    // 31 or below.
                                    includeBits |= (1L << l.Layer);
                                }
                            }
                            else if (attribute.Layer != 0)
                                includeBits |= 1L << attribute.Layer;
                            var excludeLayer = prefab.GetComponent<ExcludeLayerComponent>();
                            if (excludeLayer != null)
                            {
                                foreach (var t in excludeLayer.Objects)
                                {
                                    if (t.Layer > 31)
                                        t.Layer = 31;
                                    includeBits &= ~(1L << t.Layer);
                                }
                            }

                            ((ITemplatable)prefab).Template = null;
                            prefab.Destroy();
                        }

                        return default;
                    };

                    LayerInfo[] layers;
                    // TryGetLayers answers once and then returns false for the same object, so
                    // this loop body runs once.
                    while (TryGetLayers(go, getGlob, out layers))
                    {
                        foreach (var l in layers)
                        {
                            // Only layers without a mask are applied. Include adds the layer to
                            // includeBits. GlobalExclude adds the layer, and the attribute's own
                            // layer when it has one, to excludeBits. Exclude adds only the layer.
                            if (l.LayerMask == default)
                            {
                                long orOp = 1L << l.Layer;
                                switch (l.Operation)
                                {
                                case LayerInfo.Op.Include:
                                    includeBits |= orOp;
                                    break;
                                case LayerInfo.Op.GlobalExclude:
                                    if (attribute.Layer != 0)
                                        excludeBits |= 1L << attribute.Layer;
                                    excludeBits |= orOp;
                                    break;
                                case LayerInfo.Op.Exclude:
                                    excludeBits |= orOp;
                                    break;
                                }

                                continue;
                            }
                        }
                    }
                    this.levelComponents.Params.Remove(0);

                    // When there is no entry yet, a null placeholder is stored for the type.
                    if (this.globalComponents.TryGetValue(component.GetType(), out systemComponent) == false)
                        this.globalComponents.TryAdd(component.GetType(), systemComponent = null);
                }

                // When there is no live system component, the owner is put under Root if it has no
                // world, and a fresh copy of the component's template supplies the system
                // component.
                if (systemComponent == null || systemComponent.Destroyed == true)
                {
                    if (go2Attach.World == null)
                        this.Root.AddChild(go2Attach);

                    var comp = this.CreateAsync(component.Template, options: new CreateOptions() { TryCreatePool = false }).Result;

                    systemComponent = comp.GetComponent(component.GetType());

                    // set layers
                    if (attribute.Layer != 0)
                    {
                        // For an attribute with a layer, AllLayers sets that layer on every
                        // descendant of the system's object; otherwise only the object itself is
                        // set.
                        if (attribute.AllLayers)
                        {
                            foreach (var go in systemComponent.GameObject.Descendants)
                            {
                                go.Layer = attribute.Layer;
                            }
                        }
                        else
                        {
                            systemComponent.GameObject.Layer = attribute.Layer;
                        }
                    }
                }

                // Global systems are linked under the level components' object (the first child
                // of Root), and only when they are not already in a world. Other systems are
                // attached to their owner.
                if (attribute.Global)
                {
                    if (systemComponent.GameObject.World == null)
                        this.Root.Children[0].AddChild(systemComponent.GameObject);
                }
                else
                {
                    go2Attach.AddChild(systemComponent.GameObject);
                }

                // An entry already present is removed and its object, if any, destroyed before the
                // new entry is stored. The type is marked processed only when a component was
                // obtained.
                if (this.globalComponents.TryGetValue(component.GetType(), out var systemComponent2) == true)
                {
                    systemComponent2?.GameObject.Destroy();
                    this.globalComponents.TryRemove(component.GetType(), out _);
                }

                this.globalComponents.TryAdd(component.GetType(), systemComponent);
                if (systemComponent != null)
                    this.processedComponentTypes.Add(component.GetType());
            }
        }

        /// <summary>
        /// Makes the system once in the world, on an object of its own under the level components'
        /// object; one already made and not destroyed is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateSystem(Type systemType)
        {
            Component existing;
            // A live entry is kept; a destroyed or null one is overwritten by the new system.
            if (this.globalComponents.TryGetValue(systemType, out existing) && existing != null && !existing.Destroyed)
                return;
            var systemObject = new GameObject(this, systemType.Name);
            // The system object goes under Root's first child, which is the level components'
            // object, or under Root itself when Root has no children.
            this.globalComponents[systemType] = systemObject.AddComponent(systemType);
            (this.Root.Children.FirstOrDefault() ?? this.Root).AddChild(systemObject);
        }

        /// <summary>
        /// Never null; filled by the type-description handler that InitWorldComponents installs.
        /// </summary>
        private IDictionary<Type, ComponentSystemAttribute> AllComponentSystems { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.allComponentSystems; } }

        #endregion
        #region Public Properties
        public TObjectAsset LevelComponents { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.levelComponents; } }
        public TObjectAsset WorldComponents { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.worldComponents; } }
        [Obsolete("Use WorldComponents instead")]
        public GameObject SceneComponents { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        private string WorldComponentsFile { [MethodImpl(MethodImplOptions.NoInlining)] set { this.worldComponentsFile = value; } get { return this.worldComponentsFile; } }
        #endregion
        #region World services
        /// <summary>
        /// Registers an object (a display object on the world's stage) to be visited by
        /// VisitTilComponent; one registered twice is visited once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddComponentVisitHandlers(object handler)
        {
            if (!this.componentVisitHandlers.Contains(handler))
                this.componentVisitHandlers.Add(handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveComponentVisitHandlers(object handler)
        {
            this.componentVisitHandlers.Remove(handler);
        }

        /// <summary>
        /// Hands each registered object of the type to the visitor, in the order they were
        /// registered; the visitor may register or remove objects meanwhile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void VisitTilComponent<T>(Action<T> visitor) where T : class
        {
            // The list is copied first, so the visitor may add or remove handlers without
            // affecting this pass.
            foreach (var handler in this.componentVisitHandlers.ToArray())
            {
                var target = handler as T;
                if (target != null)
                    visitor(target);
            }
        }

        /// <summary>
        /// The world's native side is gone (never made, or closed): nothing may reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Unhandled()
        {
            return this.self == IntPtr.Zero;
        }

        /// <summary>
        /// A disposed world takes no more updates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Stopped()
        {
            return this.disposed || this.Unhandled();
        }

        /// <summary>
        /// The rate of the constant (fixed step) updates, in frames a second.
        /// </summary>
        public int TargetFPS { get; set; } = 60;

        public WorldTimeManager TimeManager { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.timeManager; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObject GetRootObject()
        {
            // Returns the same object as Root.
            return this.Root;
        }

        /// <summary>
        /// Hands the exception to the ExceptionOccured handlers; one that none of them cancels is
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExceptionOccured(Exception e)
        {
            var args = new ExceptionOccuredArgs(e);
            this.exceptionOccured?.Invoke(this, args);
            if (!args.Cancel)
                Log.Error("World", e.Message, e);
        }

        /// <summary>
        /// Runs the native work queued for this world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FlushNativeQueue()
        {
            NativeCommandQueue queue;
            // The lock covers only the lookup and the flush runs outside it. A world without a
            // registered queue flushes nothing.
            lock (NativeCommandQueue.worldCommandQueues)
                NativeCommandQueue.worldCommandQueues.TryGetValue(this, out queue);
            queue?.Flush();
        }

        /// <summary>
        /// Raises the routed event on the world, then on every game object and component of its
        /// tree, parents before children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DiliverRoutedEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
        {
            this.RaiseEvent(routedEvent, args);
            // The object list and each object's component list are copied first. The same args
            // instance reaches every receiver.
            foreach (var gameObject in GameObject.FromWorld(this, Recursion.PreOrder).ToArray())
            {
                gameObject.RaiseEvent(routedEvent, args);
                foreach (var component in gameObject.Components.ToArray())
                    component.RaiseEvent(routedEvent, args);
            }
        }

        /// <summary>
        /// One frame of the components' updates: the frame's time is set (Time.DeltaTime) and
        /// added to the world's total time, then each running component of the update group
        /// updates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update(Time dt)
        {
            // Time.DeltaTime is a shared static, so whichever update set it last (regular,
            // constant or editor) is what later readers see.
            Time.DeltaTime = dt;
            this.totalTime += dt.Seconds;
            this.RunMethodGroup(this.updateMethodGroup, component => component.OnUpdate());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditorUpdate(Time dt)
        {
            // Editor updates set the frame time but do not add to totalTime.
            Time.DeltaTime = dt;
            this.RunMethodGroup(this.editorUpdateMethodGroup, component => component.OnEditorUpdate());
        }

        /// <summary>
        /// The components' post-updates, then the editor step of the frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PostUpdate(Action<Time> editorUpdate)
        {
            this.RunMethodGroup(this.postUpdateMethodGroup, component => component.OnPostUpdate());
            GameObject.UpdateLate(this);
            // The editor step reuses the DeltaTime left by the last update.
            editorUpdate(Time.DeltaTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FixedUpdatePhysics()
        {
            this.RunMethodGroup(this.physicsUpdateMethodGroup, component => component.OnPhysicsUpdate());
        }

        /// <summary>
        /// The shapes of the physics step are the objects' transforms, handed to the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectShapes()
        {
            this.SynchronizeTransformations_private();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FixedUpdateShapes()
        {
            this.UpdateTransformations_private();
        }

        /// <summary>
        /// Calls the hook of each running member of the group (its local collection, brought up to
        /// date unless paused); a hook that throws goes to OnExceptionOccured and the others still
        /// run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunMethodGroup(ComponentGroup group, Action<Component> hook)
        {
            // ClearGroups leaves the built-in group fields null, and running a null group does
            // nothing.
            if (group == null)
                return;
            // Membership changes made while paused reach the local collection once running.
            if (!this.paused)
                group.flushToLocalCollection(ifDirty: true);
            foreach (var component in group.LocalComponents)
            {
                // Destroyed and non-running components are skipped. Each hook runs in its own try,
                // so one that throws does not stop the rest.
                if (component.Destroyed || !component.IsRunning)
                    continue;
                try
                {
                    hook(component);
                }
                catch (Exception e)
                {
                    this.OnExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// The group of components whose type overrides the Component method of the name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ComponentGroup GetMethodGroup(string methodName, ComponentGroupOptions options)
        {
            return this.GetComponentGroup(type => OverridesComponentMethod(type, methodName), new object[] { methodName }, options);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool OverridesComponentMethod(Type type, string methodName)
        {
            // Checks every instance method with the name, public or not. A method counts when it
            // is declared below Component and overrides a Component method. Example: a subclass
            // overriding OnUpdate gives true, Component itself gives false, and a new method of
            // the same name that hides instead of overriding is its own base definition and gives
            // false.
            foreach (var method in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.DeclaringType != typeof(Component) && method.GetBaseDefinition().DeclaringType == typeof(Component))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The world's group of the key, made on first request: its members are the active
        /// components whose type the query accepts. The key is compared element by element (an
        /// array or a tuple); the query is not part of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentGroup GetComponentGroup(Func<Type, bool> query, object key, ComponentGroupOptions options = ComponentGroupOptions.ActiveOnly)
        {
            var groupKey = new ComponentGroup.Key(key, query, options);
            // The key is looked up before the indexer creates a group for it, so only a newly
            // built group is initialized.
            var existed = this.groups.Keys.Contains(groupKey, new ComponentGroup.Key.EqualityComparer());
            var group = this.groups[groupKey];
            if (!existed)
                group.Initialize();
            return group;
        }

        /// <summary>
        /// A new group takes the active components of the world that it accepts, starts, and is
        /// announced (the type tables take it).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddComponentGroup(ComponentGroup group)
        {
            // Fills the group from the tree in pre-order with every active component it accepts,
            // without assigning the local collection, then hands the group to
            // OnComponentGroupCreated.
            foreach (var obj in GameObject.FromWorld(this, Recursion.PreOrder))
            {
                foreach (var component in obj.Components)
                {
                    if (component.Active && group.Query(component.GetType()))
                        group.Add(component, forceAssignLocalCollection: false);
                }
            }

            this.OnComponentGroupCreated(group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveComponentGroup(ComponentGroup group)
        {
            // The group is stopped and destroyed, dropped from the cache by identity, and then
            // announced to ComponentGroupRemoved subscribers.
            group.Stop();
            group.Destroy();
            this.groups.Clean(it => it == group);
            this.componentGroupRemoved?.Invoke(group);
        }

        /// <summary>
        /// For a type whose components choose their groups (IUngroupableComponent): the group's
        /// add and remove handlers, called when such a component tells of a change for that group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SubscribeComponentGroupEvents(Type type, Action<Component> componentAdded, Action<Component> componentRemoved)
        {
            // GetOrAdd makes the list for a new type, and the list's own lock guards the add.
            var handlers = this.ungroupedHandlers.GetOrAdd(type, it => new List<Tuple<Action<Component>, Action<Component>>>());
            lock (handlers)
                handlers.Add(Tuple.Create(componentAdded, componentRemoved));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnsubscribeComponentGroupEvents(Type type, Action<Component> componentAdded, Action<Component> componentRemoved)
        {
            List<Tuple<Action<Component>, Action<Component>>> handlers;
            if (this.ungroupedHandlers.TryGetValue(type, out handlers))
            {
                // Removes every pair whose join delegate and leave delegate both match.
                lock (handlers)
                    handlers.RemoveAll(it => it.Item1 == componentAdded && it.Item2 == componentRemoved);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUngroupableMembershipChanged(Component component, ComponentGroup group)
        {
            List<Tuple<Action<Component>, Action<Component>>> handlers;
            if (!this.ungroupedHandlers.TryGetValue(component.GetType(), out handlers))
                return;
            // The component decides its own membership. The handler pairs are copied under the
            // lock and run outside it. Only pairs whose join delegate targets this group are
            // called: the join handler when the component is a member, the leave handler
            // otherwise.
            var member = ((IUngroupableComponent)component).IsGroupMember(group);
            Tuple<Action<Component>, Action<Component>>[] current;
            lock (handlers)
                current = handlers.ToArray();
            foreach (var it in current)
            {
                if (it.Item1.Target == group)
                    (member ? it.Item1 : it.Item2)(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpdateMethodGroupLocalMembershipChanged(Component component)
        {
            // Membership changes made while paused wait for the next flush after the world runs
            // again.
            if (!this.paused)
                this.updateMethodGroup.flushToLocalCollection(ifDirty: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPhysicsUpdateMethodGroupLocalMembershipChanged(Component component)
        {
            if (!this.paused)
                this.physicsUpdateMethodGroup.flushToLocalCollection(ifDirty: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEditorUpdateMethodGroupLocalMembershipChanged(Component component)
        {
            if (!this.paused)
                this.editorUpdateMethodGroup.flushToLocalCollection(ifDirty: true);
        }

        /// <summary>
        /// A rendering component takes the begin and end hooks of the frame's render.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRenderMethodGroupLocalMembershipChanged(Component component)
        {
            // Joining the render group adds the component once to both render hook lists. Leaving
            // it does not remove the component here; destroyed entries are pruned during render
            // passes.
            if (!this.beginRenderComponents.Contains(component))
                this.beginRenderComponents.Add(component);
            if (!this.endRenderComponents.Contains(component))
                this.endRenderComponents.Add(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBeginRenderLayerMethodGroupLocalMembershipChanged(Component component)
        {
            if (!this.beginRenderLayerComponents.Contains(component))
                this.beginRenderLayerComponents.Add(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEndRenderLayerMethodGroupLocalMembershipChanged(Component component)
        {
            if (!this.endRenderLayerComponents.Contains(component))
                this.endRenderLayerComponents.Add(component);
        }

        /// <summary>
        /// The sort key of a component on the root object: its execution order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetExecutionOrder(Component component)
        {
            return component.ExecutionOrder;
        }

        /// <summary>
        /// An init entry: the action runs once, on the world clock's next tick (the name tells it in logs).
        /// </summary>
        public void CreateInitFile(string name, Action action)
        {
            // Schedules the action on the world's time manager at time zero; the name is not used
            // by this code.
            this.TimeManager.Add(Time.Zero, action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RemovePool(TObject template)
        {
            GameObjectPool pool;
            // False when no pool map exists or the template has no pool.
            return this.gameObjectPools != null && this.gameObjectPools.TryRemove(template, out pool);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterPool(TObject template, int increment, int maxSize)
        {
            if (this.gameObjectPools == null)
                this.gameObjectPools = new ConcurrentDictionary<TObject, GameObjectPool>();
            // Later registrations for the same template keep the first pool and ignore their own
            // increment and size.
            this.gameObjectPools.GetOrAdd(template, it => new GameObjectPool(this, it, increment, maxSize));
        }

        /// <summary>
        /// One render pass of the layer: the target, seen through the camera, of the objects under
        /// the root (the whole world when null).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Render(RenderTarget target, CameraComponent camera, RenderFilter filter, GameObject root, RenderLayer layer)
        {
            // Targets and cameras that are null or not native references become zero handles, the
            // clear colour is the default value, and the layer travels as an int. A null root
            // means the whole world.
            this.Render_private(NativeSelf(target), NativeSelf(camera), (int)filter, default(Color), (int)layer, root != null ? root.Self : IntPtr.Zero);
        }

        private static IntPtr NativeSelf(object value)
        {
            // A null value, or one that is not a native reference, gives IntPtr.Zero.
            var reference = value as INativeReference;
            return reference != null ? reference.Self : IntPtr.Zero;
        }

        /// <summary>
        /// The default handlers of the static render layer hooks: they do nothing until replaced or
        /// combined.
        /// </summary>
        private static void OnBeginRenderLayerStatic(int renderLayer)
        {
        }

        private static void OnEndRenderLayerStatic(int renderLayer)
        {
        }

        /// <summary>
        /// The layer that the selector gives for the object's name, when it differs from the
        /// object's own layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryGetLayer(GameObject gameObject, Func<string, LayerInfo> selector, out LayerInfo layer)
        {
            layer = selector(gameObject.Name);
            // Worked example: for an object on layer 2 with a selector giving layer 5, this
            // returns true. Once the object is moved to layer 5, the same selector returns false
            // and the relayering loop ends. A null layer also returns false.
            return layer != null && layer.Layer != gameObject.Layer;
        }

        /// <summary>
        /// The layers that the selector gives for the object's name: answered once for an object,
        /// then false, so a scan loop ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryGetLayers(GameObject gameObject, Func<string, LayerInfo> selector, out LayerInfo[] layers)
        {
            if (this.layerScanObject == gameObject)
            {
                this.layerScanObject = null;
                layers = null;
                return false;
            }
            this.layerScanObject = gameObject;
            var layer = selector(gameObject.Name);
            // A null answer from the selector gives an empty array, not null, and the call still
            // returns true.
            layers = layer != null ? new[] { layer } : new LayerInfo[0];
            return true;
        }

        /// <summary>
        /// An object joining the world creates the systems that its components need.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateRequiredSystems(GameObject gameObject)
        {
            // The component list is copied, so systems created in the meantime do not disturb the
            // iteration.
            foreach (var component in gameObject.GetComponents().ToArray())
                this.CreateRequiredSystems(component);
        }

        /// <summary>
        /// Resumes on this world's synchronization context (at once when already on it).
        /// </summary>
        public SynchronizationContextAwaitable RenderingSynchronizeContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new SynchronizationContextAwaitable(this.context); }
        }

        /// <summary>
        /// Completes when the world's next frame has been updated.
        /// </summary>
        public Task NextFrame { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.NextFrameAsync(); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task NextFrameAsync()
        {
            // CompareExchange installs the new source only if the field is still null. A racing
            // caller that loses adopts the winner's source, so both await the same frame.
            var source = this.nextFrameTask;
            if (source == null)
            {
                // Continuations run asynchronously, so completing the source inside Update does
                // not run awaiting code inline.
                source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                source = Interlocked.CompareExchange(ref this.nextFrameTask, source, null) ?? source;
            }
            return source.Task;
        }

        /// <summary>
        /// The object of the template: the template system builds it (with its components and
        /// children). A template that could not be read gives MissingTemplateException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<GameObject> CreateWithCancelAsync(TObject template, string name, CreateOptions options, IProgress<float> progress, CancellationToken cancellationToken)
        {
            // The checks run in order: cancellation, a null template, a load error, then
            // conversion, and each failure throws. The work is synchronous, and the returned task
            // is already complete.
            cancellationToken.ThrowIfCancellationRequested();
            if (template == null)
                throw new ArgumentNullException(nameof(template));
            if (template.LoadError != TObject.Error.None)
                throw new MissingTemplateException(template);

            var gameObject = template.ConvertToNodeType(new TemplateContext(), typeof(GameObject)) as GameObject;
            if (gameObject == null)
                throw new MissingTemplateException(template);
            // The object keeps the template it was made from, which saving writes back.
            gameObject.Template = template;
            // "NoName" is the default name of CreateAsync and means the template's own name is
            // kept.
            if (name != "NoName")
                gameObject.Name = name;
            progress?.Report(1.0f);
            return Task.FromResult(gameObject);
        }

        /// <summary>
        /// The object of the template file; null when the file can't be read. The load (on the
        /// loading pool) is waited for here, as the stream's read is: awaited on the game's context,
        /// it would never resume for a caller that holds that context waiting for the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<GameObject> CreateWithCancelAsync(string path, string name, CreateOptions options, IProgress<float> progress, CancellationToken cancellationToken)
        {
            // A file that loads with an error gives null instead of an exception.
            var template = TemplateManager.Default.Load(path).GetAwaiter().GetResult();
            if (template.LoadError != TObject.Error.None)
                return Task.FromResult<GameObject>(null);
            return this.CreateWithCancelAsync(template, name, options, progress, cancellationToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<GameObject> CreateWithCancelAsync(string path, string name, CreateOptions options, Stream stream, string sourceName, IProgress<float> progress, CancellationToken cancellationToken)
        {
            TObject template;
            // The reader is disposed after reading the default template; when there is no source
            // name, the path is used.
            using (var reader = new JsonTemplateReader(stream, sourceName ?? path, null))
                template = reader.ReadDefaultTemplate();
            return this.CreateWithCancelAsync(template, name, options, progress, cancellationToken);
        }
        #endregion

        #region Object creation methods

        [Scriptable]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GameObject> CreateAsync(TObject template, string name = "NoName", CreateOptions options = default, IProgress<float> progress = null, CancellationToken cancellationToken = default)
        {
            // Creation always resumes on the world's context first.
            await this.RenderingSynchronizeContext;

            GameObject go = null;

            while (true)
            {
                // Each attempt uses a token linked to the world's CancellationToken and to one
                // built from the next-frame task and the caller's token. The linked source is
                // disposed after the attempt.
                using (CancellationTokenSource cancelOnWorldDisposed = CancellationTokenSource.CreateLinkedTokenSource(this.NextFrameAsync().CancelToken(cancellationToken), this.CancellationToken))
                {
                    go = await this.CreateWithCancelAsync(template, name, options, progress, cancelOnWorldDisposed.Token);
                }

                // While template packs are still loading, the loop waits for the first pack's load
                // task, and for one more frame when exactly one pack remains, then builds the
                // object again. The object from the earlier attempt is replaced, not destroyed
                // here.
                var packs = TBackendOwner.PacksWaitingForLoading;
                if (packs.Count == 0)
                {
                    break;
                }

                await this.RenderingSynchronizeContext;
                await packs.Select(backendOwner => backendOwner.LoadTask).First();

                if (packs.Count == 1)
                {
                    await this.NextFrame;
                }
            }

            return go;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<GameObject> WaitBeforeRetryAsync(System.Threading.Tasks.Task<GameObject> task, CancellationToken cancellationToken)
        {
            GameObject result = null;
            await this.RenderingSynchronizeContext;

            try
            {
                // A missing template is logged as a warning, and the same task is awaited again
                // after waiting while templates are loading. Other exceptions are logged as errors
                // and give null.
                result = await task;
            }
            catch (MissingTemplateException e)
            {
                DiagnoseUtils.Log(LogSeverity.Warning, "Missing {0}.", e.TObject);

                while (this.loadingTemplatsCount > 0)
                    await this.NextFrame;

                await this.RenderingSynchronizeContext;
                result = await task;
            }
            catch (Exception e)
            {
                DiagnoseUtils.Log(LogSeverity.Error, "{0}.", e.ToString());
            }
            return result;
        }

        /// <summary>
        /// A new object made from the prefab at path and placed under parent. The prefab's
        /// template is loaded on demand, so preload changes nothing here.
        /// </summary>
        public async Task<GameObject> InstantiatePrefab(string path, GameObject parent, bool preload = true, CancellationToken ct = default)
        {
            // The parent is set only when creation returned an object; a null parent is assigned
            // as given.
            var gameObject = await CreateAsync(path, cancellationToken: ct);
            if (gameObject != null) gameObject.Parent = parent;
            return gameObject;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GameObject> CreateAsync(string path, string name = "NoName", CreateOptions options = default, IProgress<float> progress = null, CancellationToken cancellationToken = default)
        {
            await this.RenderingSynchronizeContext;

            GameObject go = null;

            while (true)
            {
                using (CancellationTokenSource cancelOnWorldDisposed = CancellationTokenSource.CreateLinkedTokenSource(this.NextFrameAsync().CancelToken(cancellationToken), this.CancellationToken))
                {
                    go = await this.CreateWithCancelAsync(path, name, options, progress, cancelOnWorldDisposed.Token);
                    cancelOnWorldDisposed.Cancel();
                }

                // A file that could not be read ends the call with null and no retry.
                if (go == null)
                {
                    return null;
                }

                var packs = TBackendOwner.PacksWaitingForLoading;
                if (packs.Count == 0)
                {
                    break;
                }

                await this.RenderingSynchronizeContext;
                await packs.Select(backendOwner => backendOwner.LoadTask).First();

                if (packs.Count == 1)
                {
                    await this.NextFrame;
                }
            }

            return go;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<GameObject> CreateAsync(string path, string name, CreateOptions options, System.IO.Stream stream, string sourceName, IProgress<float> progress = null, CancellationToken cancellationToken = default)
        {
            await this.RenderingSynchronizeContext;

            GameObject go = null;

            while (true)
            {
                using (CancellationTokenSource cancelOnWorldDisposed = CancellationTokenSource.CreateLinkedTokenSource(this.NextFrameAsync().CancelToken(cancellationToken), this.CancellationToken))
                {
                    // Same retry loop as the path overload, with the template read from the stream
                    // on each attempt.
                    go = await this.CreateWithCancelAsync(path, name, options, stream, sourceName, progress, cancelOnWorldDisposed.Token);
                    cancelOnWorldDisposed.Cancel();
                }

                if (go == null)
                {
                    return null;
                }

                var packs = TBackendOwner.PacksWaitingForLoading;
                if (packs.Count == 0)
                {
                    break;
                }

                await this.RenderingSynchronizeContext;
                await packs.Select(backendOwner => backendOwner.LoadTask).First();

                if (packs.Count == 1)
                {
                    await this.NextFrame;
                }
            }

            return go;
        }
        #endregion

        /// <summary>
        /// Calls onGameObject for each object of that name: among the root's children, or with
        /// recurse among all objects below the root; disabled ones too unless
        /// onlyEnabledGameObjects. The objects are gathered first, so the call may change the tree.
        /// </summary>
        public void SearchForGameObjects(string name, bool recurse, Action<GameObject> onGameObject, bool onlyEnabledGameObjects = true)
        {
            if (this.Root == null)
                return;
            // Without recursion, only the root's direct children are searched.
            var objects = recurse ? this.Root.Descendants : this.Root.Children;
            foreach (var gameObject in objects.Where(go => go.Name == name && (!onlyEnabledGameObjects || go.Active)).ToList())
                onGameObject(gameObject);
        }

        /// <summary>
        /// The components of type T on the objects of this world, depth first from the root, that
        /// carry a tag for which matches holds (see <see cref="GameObject.Tags"/>).
        /// </summary>
        public IEnumerable<T> FindAllWithTag<T>(Func<string, bool> matches) where T : class
        {
            // This is an iterator, so the root is checked when enumeration starts, not when the
            // method is called.
            if (this.Root == null)
                yield break;
            for (var iterator = this.Root.DepthFirstIterator(); iterator.MoveNext();)
            {
                if (!iterator.Current.Tags.Any(matches))
                    continue;
                foreach (var component in iterator.Current.GetComponents<T>())
                    yield return component;
            }
        }
    }
}
