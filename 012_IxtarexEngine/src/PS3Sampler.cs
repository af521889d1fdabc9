using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A sampler that a procedural (PS3) kernel reads: its settings are kept on the managed side
	/// and written into the kernel's native sampler when a kernel parameter takes the sampler.
	/// </summary>
	public abstract class PS3Sampler
	{
		/// <summary>
		/// Writes this sampler's settings into the native sampler; init is true the first time the
		/// native sampler gets them.
		/// </summary>
		public virtual void Bind(IntPtr glitchSampler, bool init)
		{
			// A sampler with no settings of its own writes nothing.
		}
	}
}
