/*
 * An abstract generic base holding a current and a target TValue behind write-only setters, with
 * an Update taking engine Time. It also has an IsTransitioning flag that only the class sets.
 * Subclasses may override EqualityComparer.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Utils.Transitioning
{
	public abstract class Transitioning<TValue> : ITransitioning<TValue>, ITransitioning
	{
		/// <summary>
		/// The field is static per closed generic type, so each TValue builds
		/// EqualityComparer&lt;TValue&gt;.Default once, on first use.
		/// </summary>
		private static readonly Lazy<IEqualityComparer<TValue>> defaultEqualityComparer =
			new Lazy<IEqualityComparer<TValue>>(() => EqualityComparer<TValue>.Default);

		private TValue target;

		private TValue current;

		public TValue Target
		{
			set => target = value;
		}

		public TValue Current
		{
			set => current = value;
		}

		public bool IsTransitioning { get; private set; }

		/// <summary>
		/// Whether the transition runs.
		/// </summary>
		public bool Enabled { get; set; }

		protected virtual IEqualityComparer<TValue> EqualityComparer { get; } = defaultEqualityComparer.Value;

		public Transitioning(TValue current = default(TValue)) { }

		public void Update(Time deltaTime) { }
	}
}
