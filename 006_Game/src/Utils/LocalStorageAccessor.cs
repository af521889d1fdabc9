using System;
using Newtonsoft.Json;

namespace Game.Utils
{
	/// <summary>
	/// T needs a public parameterless constructor because of the new() constraint.
	/// </summary>
	public class LocalStorageAccessor<T> : IDisposable where T : new()
	{
		public readonly string Key;

		/// <summary>
		/// Do not ever assign to this field directly
		/// </summary>
		private T value;

		public T Value
		{
			set => this.value = value;
		}

		/// <summary>
		/// Do not ever assign to this field directly
		/// </summary>
		private LocalStorageAction disposeAction;

		public LocalStorageAction DisposeAction
		{
			set => disposeAction = value;
		}

		public LocalStorageAccessor(string key, T defaultValue = default) { }

		public void Dispose() { }
	}
}
