using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game.Grayout.ErasingStrategies
{
	/// <summary>
	/// Activate event args that holds a game object with materials
	/// </summary>
	public class EraseEventArgs : EventArgs
	{
		/// <summary>
		/// The game object
		/// </summary>
		public GameObject GameObject { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		
		/// <summary>
		/// The materials
		/// </summary>
		public IReadOnlyList<Material> Materials { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		
		/// <summary>
		/// Initialization constructor
		/// </summary>
		/// <param name="gameObject">The game object</param>
		/// <param name="materials">The related materials</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EraseEventArgs(GameObject gameObject, IEnumerable<Material> materials)
		{
			this.GameObject = gameObject;
			// The sequence is copied at once, so a lazy query runs once here and later changes to
			// the source do not show in Materials. A null sequence throws ArgumentNullException.
			this.Materials = new ReadOnlyCollection<Material>(new List<Material>(materials));
		}
	}
}
