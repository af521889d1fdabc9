using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// A device's listeners by source, and the changes of its sources waiting for the frame's
	/// dispatch; the changes may come from any thread, the dispatch is the game's.
	/// </summary>
	public class InputSourceListeners<TSource>
	{
		readonly Queue<KeyValuePair<TSource, float>> changes = new Queue<KeyValuePair<TSource, float>>();
		readonly Dictionary<TSource, Action<float>> listeners = new Dictionary<TSource, Action<float>>();

		public void Enqueue(TSource source, float value)
		{
			lock (changes)
				changes.Enqueue(new KeyValuePair<TSource, float>(source, value));
		}

		/// <summary>
		/// Hands each waiting change to the listeners of its source, in the order they came.
		/// </summary>
		public void Dispatch()
		{
			while (true)
			{
				KeyValuePair<TSource, float> change;
				lock (changes)
				{
					if (changes.Count == 0)
						return;
					change = changes.Dequeue();
				}
				Action<float> listener;
				if (listeners.TryGetValue(change.Key, out listener) && listener != null)
					listener(change.Value);
			}
		}

		public void Add(TSource source, Action<float> listener)
		{
			Action<float> existing;
			listeners.TryGetValue(source, out existing);
			listeners[source] = existing + listener;
		}

		public void Remove(TSource source, Action<float> listener)
		{
			Action<float> existing;
			if (listeners.TryGetValue(source, out existing))
				listeners[source] = existing - listener;
		}
	}
}
