/*
 * Read-only view of a native progress object. Every property asks the native side again on each
 * read, so values can change between reads and nothing is cached. Time values come back as whole
 * seconds: start and end are Unix seconds turned into DateTime, and the elapsed count is turned
 * into a TimeSpan. Disposal raises Disposing, then destructs the native object once and zeroes the
 * pointer.
 */
using System.Runtime.CompilerServices;

namespace Manhattan {
    using System;
    using System.Runtime.InteropServices;

    public class Progress : IDisposable, INativeReference {
        /// <summary>
        /// Native progress pointer. It is zero after disposal, and the getters pass it to native
        /// code as is.
        /// </summary>
        [DoNotSerialize] private protected nint self;
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ProgressAdapter_Destruct(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ulong ProgressAdapter_GetTargetValue(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ulong ProgressAdapter_GetCurrentValue(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ulong ProgressAdapter_GetStartTime(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ulong ProgressAdapter_GetEndTime(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern double ProgressAdapter_GetPercentageComplete(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern ulong ProgressAdapter_ComputeElapsed(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ProgressAdapter_GetIsComplete(nint self);
        

        /// <summary>
        /// The percentage and completion values come directly from native code and are not derived
        /// from these two values here.
        /// </summary>
        public ulong TargetValue {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ProgressAdapter_GetTargetValue(this.self);
            }
        }
        public ulong CurrentValue {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ProgressAdapter_GetCurrentValue(this.self);
            }
        }
        public double PercentageComplete {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ProgressAdapter_GetPercentageComplete(this.self);
            }
        }
        public bool IsComplete {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ProgressAdapter_GetIsComplete(this.self);
            }
        }
        /// <summary>
        /// Converts Unix seconds to a DateTime whose Kind is Unspecified but whose value is UTC
        /// clock time, because the offset is zero. Example: 60 gives one minute after the Unix
        /// epoch.
        /// </summary>
        public DateTime StartTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                UInt64 startTime = ProgressAdapter_GetStartTime(this.self);
                // A value above Int64.MaxValue becomes negative after the cast. A count outside
                // DateTimeOffset's range makes FromUnixTimeSeconds throw
                // ArgumentOutOfRangeException.
                DateTimeOffset dto = DateTimeOffset.FromUnixTimeSeconds((Int64)startTime);
                return dto.DateTime;
            }
        }
        public DateTime EndTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                UInt64 endTime = ProgressAdapter_GetEndTime(this.self);
                // Same conversion and range limits as StartTime.
                DateTimeOffset dto = DateTimeOffset.FromUnixTimeSeconds((Int64)endTime);
                return dto.DateTime;
            }
        }
        public TimeSpan Elapsed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                UInt64 elapsed = ProgressAdapter_ComputeElapsed(this.self);
                // Converted from whole seconds. Example: 90 gives a TimeSpan of 1 minute 30
                // seconds.
                return TimeSpan.FromSeconds((Double)elapsed);
            }
        }
        

        [DoNotSerialize]
        nint INativeReference.Self {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.self; }
        }

        /// <summary>
        /// Protected internal, so code elsewhere in the assembly can subscribe to be told before
        /// the native object is destructed.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        protected internal event Action Disposing;

        /// <summary>
        /// Adopts the pointer, which Dispose will destruct. A zero pointer is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Progress(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside Progress() " +
                    "constructor, _self is nint.Zero.");
            }
            
            this.CloseHandle();
        }

        /// <summary>
        /// Replaces the pointer without destructing the previous native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside " + 
                    "Progress::InitSelf(), _self is nint.Zero.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() {
        }
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.Dispose();
        }

        /// <summary>
        /// Guards Dispose2 so it runs at most once; the flag is set only after it returns.
        /// </summary>
        private bool disposed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            if (this.disposed != true) {
                this.Dispose2(true);
                this.disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) {
            if (disposing) {
                // Subscribers run before the native object is destructed, and they also run if
                // self is already zero.
                Action disposing_ = this.Disposing;
                if (disposing_ != null) {
                    disposing_();
                }
                // A zero pointer skips Destruct and is only logged.
                if (this.self == IntPtr.Zero) {
                    ManhattanLog.LogPossibleProblem("inside " + 
                        "Progress::Dispose2(bool disposing), self is " +
                        "nint.Zero");
                    this.CloseHandle();
                    return;
                }

                Progress.ProgressAdapter_Destruct(this.self);
                // Zeroed after Destruct, so the property getters then pass zero to native code.
                this.self = IntPtr.Zero;
            }
            this.CloseHandle();
        }
    }
}
