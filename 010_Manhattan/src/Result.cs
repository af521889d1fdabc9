/*
 * Wraps a native result object: success and failure flags, a result code, description and source
 * strings, and a nested inner result, each read from native code on demand through the handle in
 * self. AssertError and AssertOk check the outcome and return the same object. The explicit
 * IResult.Status reduces it to Ok, Cancelled or Error. The handle is destructed once, on the first
 * Dispose, after the Disposing event has run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public partial class Result : IDisposable, INativeReference, IResult
    {
        #region PInvoke preamble
        [DllImport("__Internal", EntryPoint = "ResultAdapter_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void ResultAdapter_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetIsSucceeded", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool ResultAdapter_GetIsSucceeded(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetIsFailed", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool ResultAdapter_GetIsFailed(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetCode", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern ResultCode ResultAdapter_GetCode(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetDescription", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr ResultAdapter_GetDescription(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetInnerResult", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr ResultAdapter_GetInnerResult(IntPtr self);

        [DllImport("__Internal", EntryPoint = "ResultAdapter_GetSource", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr ResultAdapter_GetSource(IntPtr self);
        #endregion

        #region member data
        /// <summary>
        /// Native handle. Zero marks a wrapper that owns nothing, and CloseHandle resets it to zero
        /// so a second close is skipped.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self = IntPtr.Zero;
        #endregion

        #region ManhattanEventFramework
        /// <summary>
        /// The empty default delegate lets Dispose invoke the event without checking for
        /// subscribers.
        /// </summary>
        protected event Action Disposing = delegate {};

        /// <summary>
        /// Hooks for another part of this partial class, run when a handle is taken and released.
        /// </summary>
        partial void AddManhattanEventListeners();
        partial void RemoveManhattanEventListeners();
        #endregion

        /// <summary>
        /// Takes ownership of the passed pointer: disposing this wrapper calls
        /// ResultAdapter_Destruct on it. self is still zero here, so the handle is always adopted.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal Result(IntPtr _self)
        {
            if (self == IntPtr.Zero)
            {
                InitSelf(_self);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
            AddManhattanEventListeners();
        }

        /// <summary>
        /// Detaches listeners before destructing, so none of them sees a released object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                RemoveManhattanEventListeners();
                ResultAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        /// <summary>
        /// IsSucceeded and IsFailed are separate native calls; the assertions below use IsFailed,
        /// and Status uses IsSucceeded.
        /// </summary>
        public bool IsSucceeded
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return ResultAdapter_GetIsSucceeded(self); }
        }

        public bool IsFailed
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return ResultAdapter_GetIsFailed(self); }
        }

        public ResultCode Code
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return ResultAdapter_GetCode(self); }
        }

        /// <summary>
        /// PtrToStringAnsi copies the native bytes into a managed string and gives null for a zero
        /// pointer.
        /// </summary>
        public string Description
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return Marshal.PtrToStringAnsi(ResultAdapter_GetDescription(self)); }
        }

        /// <summary>
        /// A new wrapper is built on every read, and each one takes ownership of the returned
        /// pointer, so disposing it destructs that pointer.
        /// </summary>
        public Result InnerResult
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return new Result(ResultAdapter_GetInnerResult(self)); }
        }

        public string Source
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return Marshal.PtrToStringAnsi(ResultAdapter_GetSource(self)); }
        }

        /// <summary>
        /// The result itself, for a caller that is told of a failure: one that did not fail is a
        /// caller's mistake and throws.
        /// </summary>
        public Result AssertError()
        {
            // Reads IsFailed and, when it throws, Code as well: two native calls on the same
            // handle.
            if (!IsFailed)
                throw new InvalidOperationException("Expected a failed result, got " + Code);
            return this;
        }

        /// <summary>
        /// The result itself, for a caller that expects success: a failed one throws.
        /// </summary>
        public IResult AssertOk()
        {
            // Enum names go into the message: a failed result with code ErrorInstallationCancelled
            // throws a message ending "got ErrorInstallationCancelled".
            if (IsFailed)
                throw new InvalidOperationException("Expected a succeeded result, got " + Code);
            return this;
        }

        /// <summary>
        /// The code's name, as the logs and the game's error codes spell it.
        /// </summary>
        public string ErrorCode => Code.ToString();

        /// <summary>
        /// Checked in order: success wins, then the cancelled code, then everything else. An
        /// unsuccessful result with code ErrorInstallationCancelled becomes Cancelled, and any
        /// other unsuccessful code becomes Error.
        /// </summary>
        Status IResult.Status => IsSucceeded ? Status.Ok : Code == ResultCode.ErrorInstallationCancelled ? Status.Cancelled : Status.Error;

        public enum Status
        {
            Ok,
            Cancelled,
            Error,
        }

        /// <summary>
        /// A result that failed.
        /// </summary>
        public class Error : Result
        {
            /// <summary>
            /// Adds nothing to Result: the base constructor adopts the pointer, and it is disposed
            /// like any other result.
            /// </summary>
            internal Error(IntPtr _self) : base(_self)
            {
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() => Dispose();

        private bool disposed = false;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// The disposing argument is not consulted; the disposed flag alone makes every call after
        /// the first return at once.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return; 
            }

            // Raised before CloseHandle, while self still refers to the native object.
            Disposing();

            CloseHandle();
            disposed = true;
        }
    }
}
