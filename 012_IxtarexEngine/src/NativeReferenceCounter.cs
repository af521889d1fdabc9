using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Keeps the wrappers that hold a native object, each with the kind it was registered under,
	/// from the moment they attach it until they destroy it.
	/// </summary>
	internal static class NativeReferenceCounter
	{
		private static readonly ConcurrentDictionary<INativeReference, int> references = new ConcurrentDictionary<INativeReference, int>();

		public static void RegisterNativeReference(INativeReference reference, int kind)
		{
			references[reference] = kind;
		}

		public static void UnregisterNativeReference(INativeReference reference)
		{
			references.TryRemove(reference, out _);
		}
	}
}
