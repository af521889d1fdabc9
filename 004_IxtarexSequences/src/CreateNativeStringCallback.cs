using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Event delegate that makes a native string for the profiler
	/// </summary>
	public delegate IntPtr CreateNativeStringCallback(string value);
}
