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
		/// The type parameter is an object, so any value can key a registration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterList(object type, IEnumerable<T> list)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Add(T item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Insert(int index, T item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RemoveAt(int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InsertInMix(object type, int index, int globalIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveFromMix(int globalIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddOrphan(T item)
		{
		}
	}
}
