/*
 * Turns a set of curves into evenly spaced samples and hands them to a native sampler. Each
 * PS3AnimationTrack wraps one Curve and re-raises that curve's Changed event as its own, and the
 * sampler subscribes to every track in its list. Bind samples all tracks at one shared set of
 * times and passes the times and the interleaved values to native code. It also remembers the
 * sampler pointer, so a later change to a track, to the list or to the step rebinds it. The
 * sampler uses the same native ownership and dispose pattern as the other wrappers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class PS3AnimationTrack
    {
        /// <summary>
        /// Holds the curve this track listens to; the Curve setter moves the subscription along
        /// with the reference.
        /// </summary>
        private Curve m_curve = new Curve();
        private EventHandler changed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationTrack()
        {
            m_curve.Changed += Curve_Changed;
        }

        /// <summary>
        /// The field initializer has already made a curve, which the setter unsubscribes from
        /// before taking the given one; it was never subscribed, so nothing changes. changed has no
        /// handlers yet, so no event is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationTrack(Curve curve)
        {
            Curve = curve;
        }

        [AllowNull(false)]
        public Curve Curve 
        { 
            get
            {
                return m_curve;
            }
            // The value must not be null, because the subscribe line dereferences it. Replacing
            // the curve counts as a change, so listeners such as the sampler rebind.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            { 
                m_curve.Changed -= Curve_Changed;
                m_curve = value;
                m_curve.Changed += Curve_Changed;
                changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A change of the curve's keys is a change of the track.
        /// </summary>
        private void Curve_Changed(object sender, EventArgs e)
        {
            changed?.Invoke(this, e);
        }

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                changed += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                changed -= value;
            }
        }
            
    } // PS3AnimationTrack

	/// <summary>
	/// Utility class
	/// </summary>
	public class PS3AnimationSampler : PS3Sampler, IDisposable, INativeReference
	{
        #region Native call
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_Destruct")]
		private static extern void PS3AnimationSampler_Destruct(IntPtr self);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetValues_private")]
		private static extern IntPtr PS3AnimationSampler_GetValues_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetTimes_private")]
		private static extern IntPtr PS3AnimationSampler_GetTimes_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetTimeCount_private")]
		private static extern int PS3AnimationSampler_GetTimeCount_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetValueStride_private")]
		private static extern int PS3AnimationSampler_GetValueStride_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_SetTimesAndValues_private")]
		private static extern void PS3AnimationSampler_SetTimesAndValues_private(IntPtr sampler, IntPtr times, IntPtr values, int count);
		#endregion Native call
        
        /// <summary>
        /// Spacing between sample times in key-position units; with 0.034, a span of 1.0 is sampled
        /// at 31 times.
        /// </summary>
        private float m_discretizationStep = 0.034f;

        /// <summary>
        /// The native sampler last bound, bound again when a track changes.
        /// </summary>
        private IntPtr boundSampler;
        
        /// <summary>
        /// Replacing the list moves the subscriptions from the old tracks to the new ones and then
        /// rebinds; a null list fails at the second foreach.
        /// </summary>
        [AllowNull(false)]
        [List(false, false, true)]
        public List<PS3AnimationTrack> AnimationCurves 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                foreach (var track in m_curves)
                    track.Changed -= OnCurveChanged;
                m_curves = value;
                foreach (var track in m_curves)
                    track.Changed += OnCurveChanged;
                OnCurveChanged(this, EventArgs.Empty);
            }
        }

        private List<PS3AnimationTrack> m_curves = new List<PS3AnimationTrack>();

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        // Events
		/// <summary>
		/// Called when a curve values has been changed
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCurveChanged(object o, EventArgs e)
		{
			if (boundSampler != IntPtr.Zero)
				Bind(boundSampler, false);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationSampler()
        {
        }

        /// <summary>
        /// Uses one range for the keys of all tracks together. With keys from 0 to 0.1 and a step
        /// of 0.034, floor(0.1/0.034)+1 gives 3 times, the last at 0.068. That falls short of 0.1,
        /// so a fourth time is added and clamped to 0.1, giving 0, 0.034, 0.068 and 0.1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Bind(IntPtr glitchSampler, bool init)
        {
            boundSampler = glitchSampler;

            // Every track is sampled at the same times, one step apart from the earliest key to
            // the latest; the values hold one entry per track at each time.
            var keys = m_curves.SelectMany(track => track.Curve.Keys).ToList();
            // With no keys at all, start and end are both 0, so a single time at 0 is sampled.
            var start = keys.Count == 0 ? 0 : keys.Min(key => key.Position);
            var end = keys.Count == 0 ? 0 : keys.Max(key => key.Position);
            // A step of zero or less skips the division and samples only start.
            var count = m_discretizationStep > 0 ? (int)System.Math.Floor((end - start) / m_discretizationStep) + 1 : 1;
            // Makes the last sample land on end: when the steps stop short of it, one more time is
            // added, and the Min below clamps that time to end.
            if (count > 1 && start + (count - 1) * m_discretizationStep < end)
                count++;

            var times = new float[count];
            // Values are interleaved by time: with 2 tracks, time i uses entries 2i and 2i+1, in
            // list order.
            var values = new float[count * m_curves.Count];
            for (int i = 0; i < count; i++)
            {
                times[i] = System.Math.Min(start + i * m_discretizationStep, end);
                for (int c = 0; c < m_curves.Count; c++)
                    values[i * m_curves.Count + c] = m_curves[c].Curve[times[i]];
            }

            // fixed pins both arrays only for the native call, so the pointers are not valid after
            // it returns; with no tracks the values array is empty and its pointer is null.
            unsafe
            {
                fixed (float* timesPtr = times, valuesPtr = values)
                    SetTimesAndValues_private(glitchSampler, (IntPtr)timesPtr, (IntPtr)valuesPtr, count);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetTimesAndValues_private(IntPtr sampler, IntPtr times, IntPtr values, int count)
        {
            PS3AnimationSampler_SetTimesAndValues_private(sampler, times, values, count);
        }

        /// <summary>
        /// Changing the step rebinds at once if a sampler is already bound.
        /// </summary>
        public float DiscretizationStep 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                m_discretizationStep = value;
                OnCurveChanged(this, EventArgs.Empty);
            }
        }

        #region Destructors
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposing -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Disposing handlers run while self still points at the native object, before it is
        /// destructed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                PS3AnimationSampler_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Destructs only a pointer recorded with autoDestroy true, and only once; later calls
        /// return at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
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
        #endregion Destructors
    } // PS3AnimationSampler
	
} // Ixtarex
