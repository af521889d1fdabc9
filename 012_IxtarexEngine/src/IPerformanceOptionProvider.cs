/*
 * Exposes performance settings as a read-only map from setting name to untyped value.
 */
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public interface IPerformanceOptionProvider
	{
		IReadOnlyDictionary<string, object> Options { get; }
	}
}
