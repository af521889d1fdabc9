/*
 * Keeps a full set of noise-sampler settings in managed fields and copies them into a native
 * sampler when Bind is called. The public properties are write-only and only store a value;
 * nothing reaches native code until Bind, which sends every setting in a fixed order to the handle
 * passed in. Separately, the object can hold its own native handle, recorded by InitSelf. Dispose
 * or the finalizer releases that handle through Dispose2 and CloseHandle, and CloseHandle runs any
 * Disposing subscribers before clearing the handle. Each native setting has an extern entry point
 * and a protected static wrapper that takes an explicit handle.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using glitch.ps3;

    public class PS3NoiseSampler : PS3Sampler, IDisposable, INativeReference
    {
        /// <summary>
        /// Managed copies of the native settings, filled only by the properties below and read only
        /// by Bind. Any field never set keeps its default, 0 for numbers and the zero-valued member
        /// for enums, and Bind still sends it. For example, if FractalOctaves is never assigned,
        /// Bind passes 0 to SetFractalOctaves_private.
        /// </summary>
        uint seed;
        glitch.ps3.E_NOISE_TYPE noiseType;
        glitch.ps3.E_PERTURBATION_TYPE perturbationType;
        float perturbationAmplitude;
        float perturbationFrequency;
        float perturbationNormalizeLength;
        int fractalOctaves;
        float fractalLacunarity;
        float fractalGain;
        glitch.ps3.E_FRACTAL_TYPE fractalType;
        glitch.ps3.E_CELLULAR_RETURN_TYPE cellularReturnType;
        glitch.ps3.E_DISTANCE_FUNC cellularDistanceFunction;
        glitch.ps3.E_NOISE_TYPE cellularNoiseLookupType;
        float cellularNoiseLookupFrequency;
        float cellularJitter;
        int perturbationFractalOctaves;
        float perturbationFractalLacunarity;
        float perturbationFractalGain;
        /// <summary>
        /// Native handle owned by this object; zero means there is none. It stays zero from
        /// construction until InitSelf, and CloseHandle sets it back to zero. Dispose2 tests it to
        /// decide whether any release work is needed.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
#pragma warning disable
        private nint self = IntPtr.Zero;
#pragma warning restore


        /// <summary>
        /// Backing delegate for the Disposing event. CloseHandle invokes it at most once and then
        /// sets it to null, so handlers added earlier never run a second time.
        /// </summary>
        private Action disposingHandler;
        /// <summary>
        /// Controls whether CloseHandle does anything. It starts false and is set only by InitSelf.
        /// When it is false, CloseHandle leaves self, the handlers and this flag unchanged.
        /// </summary>
        private bool autoDestroy = false;
        /// <summary>
        /// Set by the public Dispose after the first run, so later calls return at once and the
        /// native destructor is not called a second time through that path.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Records the native handle this object owns and whether CloseHandle may clear it. The
        /// default of true means a later Dispose or finalizer runs the Disposing handlers and
        /// zeroes the handle. With false, the handle keeps its value after release.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Exposes the raw handle only through the INativeReference interface. It returns zero
        /// before InitSelf and after CloseHandle has cleared the handle.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        nint INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }
        /// <summary>
        /// Subscribers are added to and removed from disposingHandler by plain delegate
        /// combination. Because the event is protected, only this class and its subclasses can
        /// subscribe.
        /// </summary>
        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandler -= value; } }

        /// <summary>
        /// Final step of release, reached only from Dispose2 when self is non-zero. It notifies
        /// subscribers, drops them, zeroes the handle and resets autoDestroy. After that, a second
        /// call does nothing, and Dispose2 sees a zero handle and skips all work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (autoDestroy)
            {
                // The delegate is null when nobody subscribed, so it is invoked only when it is
                // set.
                if (disposingHandler != null)
                    disposingHandler();
                // Clearing these after the handlers run lets a handler still read the live handle
                // through INativeReference.Self while it runs.
                disposingHandler = null;
                self = IntPtr.Zero;
                autoDestroy = false;
            }
        }

        /// <summary>
        /// The explicit interface implementation forwards to the public Dispose, so code that
        /// disposes through IDisposable, such as a using block, shares the same disposed guard.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        { 
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Guards against repeated calls. Only the first call destroys the native object and
            // suppresses finalization.
            if (!disposed)
            {
                // Passing true tells Dispose2 that the native destructor should be called, not
                // only CloseHandle.
                Dispose2(true);
                // Removes this object from finalization, so the finalizer's Dispose2(false) does
                // not run later on an object that is already released.
                GC.SuppressFinalize(this);
                disposed = true;
            }
        }

        /// <summary>
        /// Shared release logic, with disposing true from Dispose and false from the finalizer.
        /// Subclasses can override it. Trace: Dispose with a non-zero handle calls
        /// PS3NoiseSampler_Destruct and then CloseHandle. The finalizer with the same handle skips
        /// the destructor and only runs CloseHandle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // A zero handle means InitSelf was never called or CloseHandle already cleared it, so
            // there is nothing to release.
            if (self != nint.Zero)
            {
                // The native destructor is called only on the explicit Dispose path, never from
                // the finalizer thread.
                if(disposing)
                    PS3NoiseSampler_Destruct(self);

                CloseHandle();
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization. It
        /// passes false so that only CloseHandle runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~PS3NoiseSampler()
        {
            Dispose2(false);
        }

        /// <summary>
        /// Native destructor for the handle held in self, called only from Dispose2 when disposing
        /// is true.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_Destruct(nint self);

        /// <summary>
        /// Each setting has a native entry point, resolved by name from "__Internal" with the cdecl
        /// convention, plus a protected static wrapper. The extern's parameter types must match the
        /// native signature exactly, or the call will misread its arguments.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetSeed_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetSeed_private(nint sampler, uint seed);

        /// <summary>
        /// Wrappers take the handle explicitly instead of using self, so subclasses can change one
        /// setting on any native sampler without going through Bind. Unlike Bind, they do not
        /// update the managed field, so a later Bind sends the field value again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetSeed_private(nint sampler, uint seed)
        {
            PS3NoiseSampler_SetSeed_private(sampler, seed);
        }

        /// <summary>
        /// The noise type passes as the enum's underlying value. The same enum type is also used
        /// for the cellular lookup type below.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetNoiseType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetNoiseType_private(nint sampler, glitch.ps3.E_NOISE_TYPE type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetNoiseType_private(nint sampler, glitch.ps3.E_NOISE_TYPE type)
        {
            PS3NoiseSampler_SetNoiseType_private(sampler, type);
        }

        /// <summary>
        /// The perturbation group uses a shortened native name; PerturbationType maps here.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbType_private(nint sampler, glitch.ps3.E_PERTURBATION_TYPE perturbType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbType_private(nint sampler, glitch.ps3.E_PERTURBATION_TYPE perturbType)
        {
            PS3NoiseSampler_SetPerturbType_private(sampler, perturbType);
        }

        /// <summary>
        /// "Amp" in the native name corresponds to the PerturbationAmplitude property and field.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbAmp_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbAmp_private(nint sampler, float perturbAmp);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbAmp_private(nint sampler, float perturbAmp)
        {
            PS3NoiseSampler_SetPerturbAmp_private(sampler, perturbAmp);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbFrequency_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbFrequency_private(nint sampler, float perturbFrequency);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbFrequency_private(nint sampler, float perturbFrequency)
        {
            PS3NoiseSampler_SetPerturbFrequency_private(sampler, perturbFrequency);
        }

        /// <summary>
        /// The native name spells "Normalise" while the managed property and field spell
        /// "Normalize". Search for both spellings when tracing this setting.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbNormaliseLength_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbNormaliseLength_private(nint sampler, float perturbNormaliseLength);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbNormaliseLength_private(nint sampler, float perturbNormaliseLength)
        {
            PS3NoiseSampler_SetPerturbNormaliseLength_private(sampler, perturbNormaliseLength);
        }

        /// <summary>
        /// Octave count passes as a signed int, and the wrapper sends it unchecked, including zero
        /// or negative values.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetFractalOctaves_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetFractalOctaves_private(nint sampler, int octaves);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetFractalOctaves_private(nint sampler, int octaves)
        {
            PS3NoiseSampler_SetFractalOctaves_private(sampler, octaves);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetFractalLacunarity_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetFractalLacunarity_private(nint sampler, float lacunarity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetFractalLacunarity_private(nint sampler, float lacunarity)
        {
            PS3NoiseSampler_SetFractalLacunarity_private(sampler, lacunarity);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetFractalGain_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetFractalGain_private(nint sampler, float gain);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetFractalGain_private(nint sampler, float gain)
        {
            PS3NoiseSampler_SetFractalGain_private(sampler, gain);
        }

        /// <summary>
        /// The fractal type is sent separately from octaves, lacunarity and gain. Bind sends those
        /// three first and then the type.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetFractalType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetFractalType_private(nint sampler, glitch.ps3.E_FRACTAL_TYPE fractalType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetFractalType_private(nint sampler, glitch.ps3.E_FRACTAL_TYPE fractalType)
        {
            PS3NoiseSampler_SetFractalType_private(sampler, fractalType);
        }

        /// <summary>
        /// The cellular settings form their own group of return type, distance function, lookup
        /// type, lookup frequency and jitter. Bind sends them in that order, after the fractal
        /// group.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetCellularReturnType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetCellularReturnType_private(nint sampler, glitch.ps3.E_CELLULAR_RETURN_TYPE cellularReturnType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCellularReturnType_private(nint sampler, glitch.ps3.E_CELLULAR_RETURN_TYPE cellularReturnType)
        {
            PS3NoiseSampler_SetCellularReturnType_private(sampler, cellularReturnType);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetCellularDistanceFunction_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetCellularDistanceFunction_private(nint sampler, glitch.ps3.E_DISTANCE_FUNC cellularDistanceFunction);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCellularDistanceFunction_private(nint sampler, glitch.ps3.E_DISTANCE_FUNC cellularDistanceFunction)
        {
            PS3NoiseSampler_SetCellularDistanceFunction_private(sampler, cellularDistanceFunction);
        }

        /// <summary>
        /// Takes the same E_NOISE_TYPE enum as the main noise type but is a separate native setting
        /// with its own field.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetCellularNoiseLookupType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetCellularNoiseLookupType_private(nint sampler, glitch.ps3.E_NOISE_TYPE cellularNoiseLookupType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCellularNoiseLookupType_private(nint sampler, glitch.ps3.E_NOISE_TYPE cellularNoiseLookupType)
        {
            PS3NoiseSampler_SetCellularNoiseLookupType_private(sampler, cellularNoiseLookupType);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetCellularNoiseLookupFrequency_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetCellularNoiseLookupFrequency_private(nint sampler, float cellularNoiseLookupFrequency);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCellularNoiseLookupFrequency_private(nint sampler, float cellularNoiseLookupFrequency)
        {
            PS3NoiseSampler_SetCellularNoiseLookupFrequency_private(sampler, cellularNoiseLookupFrequency);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetCellularJitter_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetCellularJitter_private(nint sampler, float cellularJitter);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetCellularJitter_private(nint sampler, float cellularJitter)
        {
            PS3NoiseSampler_SetCellularJitter_private(sampler, cellularJitter);
        }

        /// <summary>
        /// Perturbation has its own octave, lacunarity and gain settings, separate from the main
        /// fractal ones. Bind sends them last.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbFractalOctaves_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbFractalOctaves_private(nint sampler, int perturbOctaves);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbFractalOctaves_private(nint sampler, int perturbOctaves)
        {
            PS3NoiseSampler_SetPerturbFractalOctaves_private(sampler, perturbOctaves);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbFractalLacunarity_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbFractalLacunarity_private(nint sampler, float perturbLacunarity);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbFractalLacunarity_private(nint sampler, float perturbLacunarity)
        {
            PS3NoiseSampler_SetPerturbFractalLacunarity_private(sampler, perturbLacunarity);
        }

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_SetPerturbFractalGain_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3NoiseSampler_SetPerturbFractalGain_private(nint sampler, float perturbGain);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetPerturbFractalGain_private(nint sampler, float perturbGain)
        {
            PS3NoiseSampler_SetPerturbFractalGain_private(sampler, perturbGain);
        }

        /// <summary>
        /// Native readers that mirror each setter and return what the sampler behind the given
        /// handle currently holds. They do not read or update the managed fields.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetSeed_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern uint PS3NoiseSampler_GetSeed_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetNoiseType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_NOISE_TYPE PS3NoiseSampler_GetNoiseType_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_PERTURBATION_TYPE PS3NoiseSampler_GetPerturbType_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbAmp_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetPerturbAmp_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbFrequency_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetPerturbFrequency_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbNormaliseLength_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetPerturbNormaliseLength_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetFractalOctaves_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int PS3NoiseSampler_GetFractalOctaves_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetFractalLacunarity_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetFractalLacunarity_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetFractalGain_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetFractalGain_private(nint sampler);

        /// <summary>
        /// The fractal type reader returns the same enum type that SetFractalType_private accepts.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetFractalType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_FRACTAL_TYPE PS3NoiseSampler_GetFractalType_private(nint sampler);
        
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetCellularReturnType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_CELLULAR_RETURN_TYPE PS3NoiseSampler_GetCellularReturnType_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetCellularDistanceFunction_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_DISTANCE_FUNC PS3NoiseSampler_GetCellularDistanceFunction_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetCellularNoiseLookupType_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern glitch.ps3.E_NOISE_TYPE PS3NoiseSampler_GetCellularNoiseLookupType_private(nint sampler);

        /// <summary>
        /// Float readers return the native value as is. Nothing in this class compares it with the
        /// cached field.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetCellularNoiseLookupFrequency_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetCellularNoiseLookupFrequency_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetCellularJitter_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetCellularJitter_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbFractalOctaves_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int PS3NoiseSampler_GetPerturbFractalOctaves_private(nint sampler);

        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbFractalLacunarity_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetPerturbFractalLacunarity_private(nint sampler);

        /// <summary>
        /// Last of the readers. Each setter from SetPerturbType onward has a matching reader, in
        /// the same order as the setters.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "PS3NoiseSampler_GetPerturbFractalGain_private", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float PS3NoiseSampler_GetPerturbFractalGain_private(nint sampler);


        /// <summary>
        /// Leaves the handle at zero and every setting at its default until the properties are
        /// assigned and Bind is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3NoiseSampler()
        {
        }

        /// <summary>
        /// All properties are write-only setters that store into the matching field and make no
        /// native call. A new value takes effect only at the next Bind, and reading a value back
        /// needs the native getters.
        /// </summary>
        public uint Seed { [MethodImpl(MethodImplOptions.NoInlining)] set { seed = value; } }
        public glitch.ps3.E_NOISE_TYPE NoiseType { [MethodImpl(MethodImplOptions.NoInlining)] set { noiseType = value; } }
        public glitch.ps3.E_PERTURBATION_TYPE PerturbationType { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationType = value; } }
        public float PerturbationAmplitude { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationAmplitude = value; } }
        public float PerturbationFrequency { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationFrequency = value; } }
        public float PerturbationNormalizeLength { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationNormalizeLength = value; } }
        public int FractalOctaves { [MethodImpl(MethodImplOptions.NoInlining)] set { fractalOctaves = value; } }
        public float FractalLacunarity { [MethodImpl(MethodImplOptions.NoInlining)] set { fractalLacunarity = value; } }
        public float FractalGain { [MethodImpl(MethodImplOptions.NoInlining)] set { fractalGain = value; } }
        /// <summary>
        /// The enum-typed setters accept any value of the underlying type, including ones with no
        /// named member, and pass it through unchanged at Bind.
        /// </summary>
        public glitch.ps3.E_FRACTAL_TYPE FractalType { [MethodImpl(MethodImplOptions.NoInlining)] set { fractalType = value; } }
        public glitch.ps3.E_CELLULAR_RETURN_TYPE CellularReturnType { [MethodImpl(MethodImplOptions.NoInlining)] set { cellularReturnType = value; } }
        public glitch.ps3.E_DISTANCE_FUNC CellularDistanceFunction { [MethodImpl(MethodImplOptions.NoInlining)] set { cellularDistanceFunction = value; } }
        public glitch.ps3.E_NOISE_TYPE CellularNoiseLookupType { [MethodImpl(MethodImplOptions.NoInlining)] set { cellularNoiseLookupType = value; } }
        public float CellularNoiseLookupFrequency { [MethodImpl(MethodImplOptions.NoInlining)] set { cellularNoiseLookupFrequency = value; } }
        public float CellularJitter { [MethodImpl(MethodImplOptions.NoInlining)] set { cellularJitter = value; } }
        /// <summary>
        /// These three setters feed the perturbation fractal settings. They are independent of
        /// FractalOctaves, FractalLacunarity and FractalGain.
        /// </summary>
        public int PerturbationFractalOctaves { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationFractalOctaves = value; } }
        public float PerturbationFractalLacunarity { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationFractalLacunarity = value; } }
        public float PerturbationFractalGain { [MethodImpl(MethodImplOptions.NoInlining)] set { perturbationFractalGain = value; } }

        /// <summary>
        /// Copies all eighteen cached settings into the native sampler at glitchSampler, one native
        /// call each, in field order. It sends to the handle argument, not to self. The same values
        /// go out whatever init is, so every Bind resends everything. Example: after Seed = 42 and
        /// FractalOctaves = 3, Bind(h, true) sends 42 and 3 to h and sends defaults for the other
        /// sixteen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Bind(nint glitchSampler, bool init)
        {
            // The seed goes out first, followed by the noise type.
            PS3NoiseSampler_SetSeed_private(glitchSampler, seed);
            PS3NoiseSampler_SetNoiseType_private(glitchSampler, noiseType);
            // Perturbation type, amplitude, frequency and normalise length go out as one group.
            PS3NoiseSampler_SetPerturbType_private(glitchSampler, perturbationType);
            PS3NoiseSampler_SetPerturbAmp_private(glitchSampler, perturbationAmplitude);
            PS3NoiseSampler_SetPerturbFrequency_private(glitchSampler, perturbationFrequency);
            PS3NoiseSampler_SetPerturbNormaliseLength_private(glitchSampler, perturbationNormalizeLength);
            // The main fractal group follows: octaves, lacunarity, gain and then the type.
            PS3NoiseSampler_SetFractalOctaves_private(glitchSampler, fractalOctaves);
            PS3NoiseSampler_SetFractalLacunarity_private(glitchSampler, fractalLacunarity);
            PS3NoiseSampler_SetFractalGain_private(glitchSampler, fractalGain);
            PS3NoiseSampler_SetFractalType_private(glitchSampler, fractalType);
            // The cellular group follows the fractal type.
            PS3NoiseSampler_SetCellularReturnType_private(glitchSampler, cellularReturnType);
            PS3NoiseSampler_SetCellularDistanceFunction_private(glitchSampler, cellularDistanceFunction);
            PS3NoiseSampler_SetCellularNoiseLookupType_private(glitchSampler, cellularNoiseLookupType);
            PS3NoiseSampler_SetCellularNoiseLookupFrequency_private(glitchSampler, cellularNoiseLookupFrequency);
            PS3NoiseSampler_SetCellularJitter_private(glitchSampler, cellularJitter);
            // The perturbation fractal group is sent last, so every other setting is already in
            // place on the native sampler.
            PS3NoiseSampler_SetPerturbFractalOctaves_private(glitchSampler, perturbationFractalOctaves);
            PS3NoiseSampler_SetPerturbFractalLacunarity_private(glitchSampler, perturbationFractalLacunarity);
            PS3NoiseSampler_SetPerturbFractalGain_private(glitchSampler, perturbationFractalGain);
        }

    }
}
