using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's save data, by key: a system, so the game's systems find it.
	/// </summary>
	public class DataManager : ISystem
	{
		public Dictionary<string, object> SaveData { get; } = new Dictionary<string, object>();

		void ISystem.OnCreate()
		{
		}

		void ISystem.OnUpdate(double dt)
		{
		}

		void ISystem.OnDestroy()
		{
		}
	}
}
