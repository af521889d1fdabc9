/*
 * Gives access to a native pointer for an object through its Self property.
 */
using System;

namespace Ixtarex.Engine
{
	public interface INativeReference
	{
		IntPtr Self { get; }
	}
}
