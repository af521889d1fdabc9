/*
 * Wraps a native video player behind a managed handle and routes the player's sound requests back
 * to managed audio tracks. Each instance creates its native object on construction and forwards
 * focus changes from AppLifecycle to it. On dispose it stops playback, drops its focus
 * subscriptions and destroys the native object. A static callback is registered once with native
 * code. It receives requests tagged with an instance pointer and looks up the IAudioTrack stored
 * for that pointer in a map shared by all instances. SetAudioTrack must run after the native
 * object exists, because the map is keyed by that pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    //------------------------------------------------------------------------------------------------------------------//
    // Constants
    //------------------------------------------------------------------------------------------------------------------//

    public class NativeVideo2 : IDisposable, INativeReference
    {
        /// <summary>
        /// Default display size and frame-buffer depth. As enum members they need an int cast
        /// before being passed to SetDisplaySize or SetBufferSize.
        /// </summary>
        public enum Constant
        {
            WidthDefault = 320, // video width
            HeightDefault = 240, // video height
            MaxFramesToBufferDefault = 30 // number of frames to buffer
        }

        //------------------------------------------------------------------------------------------------------------------//
        // Log
        //------------------------------------------------------------------------------------------------------------------//

        internal const string logCategory = "video";

        //------------------------------------------------------------------------------------------------------------------//
        // Private members
        //------------------------------------------------------------------------------------------------------------------//
        
        [TemplateIgnore(true)]
        private IntPtr self; // instance

        /// <summary>
        /// Handlers added through the Disposing event. CloseHandle invokes them once, before the
        /// native object is destroyed.
        /// </summary>
        private Action disposingHandlers;
        /// <summary>
        /// When false, CloseHandle clears the pointer without calling NativeVideo2_Destruct, so the
        /// native object stays alive.
        /// </summary>
        private bool autoDestroy;

        /// <summary>
        /// Set by the first CloseHandle, so later Dispose calls do nothing and the Disposing
        /// handlers run only once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Shared by every instance and keyed by each one's native pointer. All reads and writes
        /// lock on the dictionary itself, so SetAudioTrack and the native callback never touch it
        /// at the same time.
        /// </summary>
        private static Dictionary<IntPtr, IAudioTrack> audioHandlersMap;
        /// <summary>
        /// Keeps the delegate handed to native code in a static field, so the garbage collector
        /// does not reclaim it while native code can still call it.
        /// </summary>
        private static GenericFunc DispatchCallbackPtr;

        //------------------------------------------------------------------------------------------------------------------//
        // Native
        //------------------------------------------------------------------------------------------------------------------//

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_Destruct(IntPtr self);

        /// <summary>
        /// Registers one process-wide callback with no per-instance argument. Every video's
        /// requests arrive at the same delegate and are told apart only by the instance pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_SetCallback(GenericFunc cb);

        //------------------------------------------------------------------------------------------------------------------//
        // Constructor
        //------------------------------------------------------------------------------------------------------------------//
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern IntPtr NativeVideo2_Construct();

        /// <summary>
        /// hasFocus is an int; the focus handlers below send 1 on gain and 0 on loss.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_SetFocus(IntPtr self, int hasFocus);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_SetDisplaySize(IntPtr self, int width, int height);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_SetBufferSize(IntPtr self, int maxFramesToBuffer);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_EnableAudio(IntPtr self, int isEnabled);
        
        /// <summary>
        /// Takes an already converted string pointer; the managed Load method performs the
        /// conversion.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_Load(IntPtr self, IntPtr path);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_Play(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_Stop(IntPtr self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeVideo2_Pause(IntPtr self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern IntPtr NativeVideo2_Update(IntPtr self);

        /// <summary>
        /// Exposes the raw native pointer, which reads IntPtr.Zero after CloseHandle.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// Signature native code uses to call back into managed code. The bool result is marshaled
        /// as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool GenericFunc(IntPtr instance, VideoCallbacks id, IntPtr data);

        /// <summary>
        /// Adds and removes through the private delegate field, so CloseHandle can raise all
        /// handlers at once. The constructor subscribes NativeVideo_Disposing here.
        /// </summary>
        protected event Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { disposingHandlers += value; } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; } }

        /// <summary>
        /// Stores the native pointer and whether CloseHandle should destroy it. ConstructNative
        /// passes the default true, so an instance built by the constructor owns its native object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Makes closing idempotent: a second Dispose returns here without raising handlers or
            // destroying again.
            if (disposed)
                return;
            // Handlers run while self still points at the live native object, because
            // NativeVideo_Disposing calls Stop, which passes self to native code.
            disposingHandlers?.Invoke();
            disposed = true;
            // Destroys the native object only when this wrapper owns it and a pointer was stored.
            if (autoDestroy && self != IntPtr.Zero)
                NativeVideo2_Destruct(self);
            // Cleared in every case, so the Self property and any later native call see zero
            // rather than a freed pointer.
            self = IntPtr.Zero;
        }

        //------------------------------------------------------------------------------------------------------------------//
        // Destruct
        //------------------------------------------------------------------------------------------------------------------//
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            // Forwards to the public Dispose, so a using block and a direct call take the same
            // path.
            Dispose();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Passes true to Dispose2, then tells the garbage collector not to run a finalizer for
            // this object.
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual hook for subclasses. The base ignores the disposing flag and always closes the
        /// handle.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        //------------------------------------------------------------------------------------------------------------------//
        // Original native API
        //------------------------------------------------------------------------------------------------------------------//

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static void SetCallback(GenericFunc cb)
        {
            NativeVideo2_SetCallback(cb);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // Virtual, so a subclass override runs from the base constructor before the subclass
            // constructor body.
            InitSelf(NativeVideo2_Construct());
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void SetFocus(int hasFocus)
        {
            NativeVideo2_SetFocus(self, hasFocus);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void SetDisplaySize(int width, int height)
        {
            NativeVideo2_SetDisplaySize(self, width, height);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void SetBufferSize(int maxFramesToBuffer)
        {
            NativeVideo2_SetBufferSize(self, maxFramesToBuffer);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void EnableAudio(int isEnabled)
        {
            NativeVideo2_EnableAudio(self, isEnabled);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Load(string path)
        {
            // The converted string lives only for the native call: the using block disposes it as
            // soon as NativeVideo2_Load returns.
            using (var pathPtr = (TalrolinString)path)
                NativeVideo2_Load(self, pathPtr);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Play()
        {
            NativeVideo2_Play(self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Stop()
        {
            NativeVideo2_Stop(self);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Pause()
        {
            NativeVideo2_Pause(self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Render(IntPtr renderHandler, RenderNativeData data)
        {
        }

        /// <summary>
        /// Layout written into the native buffer for GetPosition requests: a double position
        /// followed by an int status, in declaration order, since a C# struct defaults to
        /// sequential layout.
        /// </summary>
        private struct GetPositionData
        {
            public double position;
            public int status;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static NativeVideo2()
        {
            // Runs once before the type is first used, so the map exists and the callback is
            // registered before any instance is constructed.
            audioHandlersMap = new Dictionary<IntPtr, IAudioTrack>();
            // Assigned to the static field before registration, so the delegate stays rooted for
            // the life of the process.
            DispatchCallbackPtr = DispatchCallback;
            SetCallback(DispatchCallbackPtr);
        }

        /// <summary>
        /// Native code asks a video's sound to load, start, stop, unload or tell where it is; the
        /// answer to GetPosition is written to data as a GetPositionData.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static bool DispatchCallback(IntPtr instance, VideoCallbacks id, IntPtr data)
        {
            // A fresh CallbackRequest per call means no result carries over between callbacks.
            var request = new CallbackRequest { instance = instance, id = id };
            // Runs synchronously on the calling thread; the state argument is not read.
            request.Dispatch(null);
            // Only GetPosition writes back, and only when native code supplied a buffer. A zero
            // data pointer skips the write.
            if (id == VideoCallbacks.GetPosition && data != IntPtr.Zero)
                Marshal.StructureToPtr(new GetPositionData { position = request.position, status = (int)request.status }, data, false);
            // True only when a track is registered for the instance and the request was not
            // GetPosition.
            return request.success;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal NativeVideo2()
        {
            // Creates the native object first, so self is set before any focus event can reach
            // SetFocus.
            ConstructNative();
            // Lets CloseHandle stop playback and unsubscribe the focus handlers before
            // destruction.
            Disposing += NativeVideo_Disposing;
            // These static-event subscriptions hold a reference to this instance. They are removed
            // only in NativeVideo_Disposing, so an undisposed video stays reachable from
            // AppLifecycle.
            AppLifecycle.ApplicationWindowFocusLost += NativeVideo2_AppFocusLost;
            AppLifecycle.ApplicationWindowFocusGained += NativeVideo2_AppFocusGained;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NativeVideo2_AppFocusGained()
        {
            SetFocus(1);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NativeVideo2_AppFocusLost()
        {
            SetFocus(0);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NativeVideo_Disposing()
        {
            // Unhooked first, so no focus change reaches SetFocus once self is about to be
            // destroyed.
            AppLifecycle.ApplicationWindowFocusLost -= NativeVideo2_AppFocusLost;
            AppLifecycle.ApplicationWindowFocusGained -= NativeVideo2_AppFocusGained;
            // Stop runs while the native object still exists; CloseHandle destroys it only after
            // this handler returns.
            Stop();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void SetAudioTrack(IAudioTrack audioTrack)
        {
            // Uses the same lock as Dispatch. The key is the current self, so a call after Dispose
            // stores the track under IntPtr.Zero.
            lock (audioHandlersMap)
            {
                // Passing null detaches the track, and a later callback for this instance then
                // reports failure.
                if (audioTrack == null)
                    audioHandlersMap.Remove(self);
                else
                    audioHandlersMap[self] = audioTrack;
            }
        }

        /// <summary>
        /// Carries one native request and its result between DispatchCallback and Dispatch.
        /// </summary>
        private sealed class CallbackRequest
        {
            public IntPtr instance;
            /// <summary>
            /// Set at the end of Dispatch, once success and status are final.
            /// </summary>
            public bool isResultReady;
            public VideoCallbacks id;
            public bool success;
            public AudioTrackStatus status;
            /// <summary>
            /// No case in Dispatch assigns this, so DispatchCallback writes 0.
            /// </summary>
            public double position;

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            public CallbackRequest()
            {
            }

            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            internal void Dispatch(object state)
            {
                IAudioTrack track;
                // Only the lookup is done under the lock. The track's own methods run after the
                // lock is released, so other threads calling SetAudioTrack are not blocked
                // meanwhile.
                lock (audioHandlersMap)
                    audioHandlersMap.TryGetValue(instance, out track);
                // An unknown instance yields failure and leaves status at its default.
                success = track != null;
                if (track != null)
                {
                    // An id without a case here leaves status untouched but still reports success
                    // when a track exists.
                    switch (id)
                    {
                        case VideoCallbacks.Start:
                            track.Start();
                            status = AudioTrackStatus.Playing;
                            break;
                        // A Stop request pauses the track and reports Paused, not Stopped.
                        case VideoCallbacks.Stop:
                            track.Pause();
                            status = AudioTrackStatus.Paused;
                            break;
                        // Unload is the only case that reports Stopped.
                        case VideoCallbacks.Unload:
                            track.Unload();
                            status = AudioTrackStatus.Stopped;
                            break;
                        case VideoCallbacks.GetPosition:
                            // The sound system does not tell where a track is; the video keeps
                            // its own clock.
                            success = false;
                            break;
                    }
                }
                // Set on every path, including when no track was found.
                isResultReady = true;
            }
        }
    }
}
