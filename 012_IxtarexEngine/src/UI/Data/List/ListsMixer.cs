using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Data.List
{
	/// <summary>
	/// All registered lists must yield the same item type T.
	/// </summary>
	public class ListsMixer<T> : DataListSource<T>
	{
		/// <summary>
		/// For each entry of the mix, by its index in the mix: the type of the list it came from
		/// and its index there; an orphan has no type and the index -1.
		/// </summary>
		private readonly List<KeyValuePair<object, int>> mix = new List<KeyValuePair<object, int>>();

		/// <summary>
		/// The type parameter is an object, so any value can key a registration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterList(object type, IEnumerable<T> list)
		{
			// The list's items join the end of the mix, in their order.
			if (list == null)
				return;
			int index = 0;
			foreach (var item in list)
			{
				int globalIndex = this.entries.Count;
				this.entries.Add(item);
				this.InsertInMix(type, index++, globalIndex);
				this.OnDataAdded(item, globalIndex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Add(T item)
		{
			this.AddOrphan(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Insert(int index, T item)
		{
			base.Insert(index, item);
			this.InsertInMix(null, -1, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveAt(int index)
		{
			this.RemoveFromMix(index);
			base.RemoveAt(index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Clear()
		{
			base.Clear();
			this.mix.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InsertInMix(object type, int index, int globalIndex)
		{
			this.mix.Insert(globalIndex, new KeyValuePair<object, int>(type, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveFromMix(int globalIndex)
		{
			// The entries after it that came from the same list move up there by one.
			var removed = this.mix[globalIndex];
			this.mix.RemoveAt(globalIndex);
			if (removed.Key == null)
				return;
			for (int i = globalIndex; i < this.mix.Count; i++)
			{
				if (Equals(this.mix[i].Key, removed.Key) && this.mix[i].Value > removed.Value)
					this.mix[i] = new KeyValuePair<object, int>(this.mix[i].Key, this.mix[i].Value - 1);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddOrphan(T item)
		{
			// An item added without a list of its own goes to the end of the mix.
			int globalIndex = this.entries.Count;
			this.entries.Add(item);
			this.InsertInMix(null, -1, globalIndex);
			this.OnDataAdded(item, globalIndex);
		}
	}
}
