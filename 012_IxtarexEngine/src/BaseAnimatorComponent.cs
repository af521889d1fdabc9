/*
 * Connects a native animator to managed event handlers. Each instance takes an integer uid from a
 * static counter. It is stored in a static concurrent map under that uid and hands the uid to its
 * native object. The static constructor registers two static callbacks with the native side. One
 * drops a uid from the map. The other finds the instance by uid and raises an AnimatorEventArgs
 * through that instance's handlers and then through the global ones. The native object lives
 * behind a pointer that Dispose destroys at most once.
 */
using System;

using Ixtarex.Util;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;


using System.Collections.Concurrent;

using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Templates;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Carries one named animation event and the elapsed time that came with it from native code;
    /// RaiseAnimatorEvent fills GameObject and Animator when they are left null.
    /// </summary>
    public class AnimatorEventArgs : EventArgs
    {
        public const string ClipEnd = "clipEnd";
        private string name;

        private List<string> arguments;
        private float elapsedTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnimatorEventArgs(string eventStr, float elapsedTime)
        {
            this.name = eventStr;
            // Arguments starts as an empty list rather than null, so handlers can add to it
            // without a null check unless a caller replaces it.
            this.arguments = new List<string>();
            this.elapsedTime = elapsedTime;
        }

        public string Name { get { return name; } [MethodImpl(MethodImplOptions.NoInlining)]set { name = value; } }

        public List<string> Arguments { get { return arguments; } [MethodImpl(MethodImplOptions.NoInlining)]set { arguments = value; } }

        public float ElapsedTime { get { return elapsedTime; } [MethodImpl(MethodImplOptions.NoInlining)]set { elapsedTime = value; } }

        /// <summary>
        /// The object of the animator that raised the event.
        /// </summary>
        public GameObject GameObject { get; internal set; }

        /// <summary>
        /// The clip that was playing when the event was raised; null when the animator names none.
        /// </summary>
        public string ClipName { get; internal set; }

        /// <summary>
        /// The clip's own name, without the path of the animation package it came from ("pack/hit"
        /// gives "hit").
        /// </summary>
        public string ClipNameWithoutFramework { get { return ClipName?.Substring(ClipName.LastIndexOf('/') + 1); } }

        /// <summary>
        /// The animator that raised the event.
        /// </summary>
        public BaseAnimatorComponent Animator { get; internal set; }

        /// <summary>
        /// The label of the block the animator reached, the block it plays, and the block it goes to
        /// next (a handler may change it).
        /// </summary>
        public string BlockLabel { get; internal set; }

        public int CurrentBlock { get; internal set; }

        public int NextBlock { get; set; }
    }

    [Component("Graphics/Base Animator", true)]
    [Scriptable]
    public class BaseAnimatorComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void BaseAnimatorComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr BaseAnimatorComponent_Construct();

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void BaseAnimatorComponent_SetUid(IntPtr self, int uid);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int BaseAnimatorComponent_GetUid(IntPtr self);

        /// <summary>
        /// Signature the native side calls back with the uid it received through SetUid, the event
        /// name and the elapsed time.
        /// </summary>
        public delegate void DispatchEventCallback(int uid, string eventName, float elapsedTime);

        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void BaseAnimatorComponent_SetCallbacks(UnregisterUidCallback unregisterUid, DispatchEventCallback dispatchEvent);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<BaseAnimatorComponent>(__FastAccessMap, this, token, level, value);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void BaseAnimatorComponent_UpdateAnimatorBindings_private(IntPtr colladaRoot);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int BaseAnimatorComponent_GetEventTimeByName_private(IntPtr colladaRoot, IntPtr eventName);

        /// <summary>
        /// Last uid handed out. It starts at 0, so the first instance gets 1; when the increment
        /// reaches int.MaxValue the counter is set to 0 and that instance gets uid 0, after which
        /// numbering resumes at 1.
        /// </summary>
        private static int UidCounter;
        /// <summary>
        /// Native callbacks carry only a uid, so this map is how they reach the managed object; in
        /// this class entries are removed only by UnregisterUid.
        /// </summary>
        private static ConcurrentDictionary<int, BaseAnimatorComponent> InstanceByUid = new ConcurrentDictionary<int, BaseAnimatorComponent>();

        public delegate void UnregisterUidCallback(int uid);

        /// <summary>
        /// Static fields keep the callback delegates referenced while the type lives, so the
        /// garbage collector cannot reclaim delegates whose function pointers native code holds.
        /// </summary>
        private static UnregisterUidCallback UnregisterUidCallbackDelegate;

        private AnimatorEventHandler eventHandlers;

        private static AnimatorEventHandler globalEventHandler;

        private static DispatchEventCallback DispatchEventCallbackDelegate;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [Scriptable]
        public event AnimatorEventHandler EventHandlers { [MethodImpl(MethodImplOptions.NoInlining)]add { eventHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)]remove { eventHandlers -= value; } }

        public static event AnimatorEventHandler GlobalEventHandler { [MethodImpl(MethodImplOptions.NoInlining)]add { globalEventHandler += value; } [MethodImpl(MethodImplOptions.NoInlining)]remove { globalEventHandler -= value; } }

        /// <summary>
        /// Called from native code; an unknown uid is ignored because TryRemove just returns false.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(BaseAnimatorComponent.UnregisterUidCallback))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UnregisterUid(int uid)
        {
            InstanceByUid.TryRemove(uid, out _);
        }

        [Manhattan.MonoPInvokeCallback(typeof(BaseAnimatorComponent.DispatchEventCallback))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DispatchEvent(int uid, string eventName, float elapsedTime)
        {
            BaseAnimatorComponent animator;
            // Events for a uid that is no longer in the map are dropped without raising anything.
            if (InstanceByUid.TryGetValue(uid, out animator))
                animator.RaiseAnimatorEvent(new AnimatorEventArgs(eventName, elapsedTime));
        }

        /// <summary>
        /// Hands an animation event to this animator's handlers, then to the global ones.
        /// </summary>
        protected virtual void RaiseAnimatorEvent(AnimatorEventArgs e)
        {
            // Only fields left null are filled, so a subclass that sets GameObject or Animator
            // before calling this keeps its own values.
            if (e.GameObject == null)
                e.GameObject = this.GameObject;
            if (e.Animator == null)
                e.Animator = this;
            // Instance handlers run before global ones, and both receive this animator as the
            // sender and the same args object.
            this.eventHandlers?.Invoke(this, e);
            globalEventHandler?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static BaseAnimatorComponent()
        {
            UnregisterUidCallbackDelegate = UnregisterUid;
            DispatchEventCallbackDelegate = DispatchEvent;
            // Runs once, when the type is first used and before any instance's constructor, so
            // both callbacks are registered before any uid is handed to native code.
            SetCallbacks(UnregisterUidCallbackDelegate, DispatchEventCallbackDelegate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseAnimatorComponent()
        {
            // The subclass's native object is made first, so that it is given the uid.
            ConstructNative();
            // Example: with the counter at int.MaxValue - 1, the increment gives int.MaxValue,
            // which is reset to 0, so this instance is stored and registered under uid 0.
            UidCounter += 1;
            if (UidCounter == int.MaxValue)
            {
                UidCounter = 0;
            }

            // The instance is stored before SetUid runs, so an event the native side dispatches
            // for this uid can already find it.
            InstanceByUid[UidCounter] = this;

            // SetUid passes self, so ConstructNative must already have called InitSelf; the base
            // ConstructNative is empty and leaves self at IntPtr.Zero.
            SetUid(UidCounter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateAnimatorBindings(GameObject colladaRoot)
        {
            UpdateAnimatorBindings_private(((INativeReference)colladaRoot).Self);
        }

        #region INativeReference

        #region Properties

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)]get { return self; } }

        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)]add { disposing += value; } [MethodImpl(MethodImplOptions.NoInlining)]remove { disposing -= value; } }

        #endregion Properties

        /// <summary>
        /// Pointer to the native object; IntPtr.Zero means none has been set or it has already been
        /// destroyed.
        /// </summary>
        [TemplateIgnore(true)]
        protected IntPtr self;

        private Action disposing;

        /// <summary>
        /// Stays false until InitSelf sets it, and while it is false Dispose does nothing.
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
            // The zero check makes repeat calls no-ops. Disposing handlers run before the native
            // destructor, so they can still use self.
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                BaseAnimatorComponent_Destruct(self);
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
            // Skipped when already disposed or when autoDestroy is false; GC.SuppressFinalize is
            // called only when disposal actually ran.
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

[MethodImpl(MethodImplOptions.NoInlining)]
    public void SetUid(int uid)
    {
        BaseAnimatorComponent_SetUid(self, uid);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetCallbacks(UnregisterUidCallback unregisterUid, DispatchEventCallback dispatchEvent)
    {
        BaseAnimatorComponent_SetCallbacks(unregisterUid, dispatchEvent);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void UpdateAnimatorBindings_private(IntPtr colladaRoot)
    {
        BaseAnimatorComponent_UpdateAnimatorBindings_private(colladaRoot);
    }
   }
}
