using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Commands raised where they can't be handled (native callbacks, other threads), pooled by
	/// key so a command raised twice before the next frame runs once, and handed on the game's
	/// thread, in the order they came, to the handlers registered for them.
	/// </summary>
	public class CommandPoolingSystem : ISystem
	{
		static CommandPoolingSystem instance;

		public static CommandPoolingSystem Instance
		{
			get { return instance ?? (instance = new CommandPoolingSystem()); }
		}

		readonly List<KeyValuePair<string, string>> pool = new List<KeyValuePair<string, string>>();
		readonly Dictionary<string, Action> handlers = new Dictionary<string, Action>();

		public CommandPoolingSystem()
		{
			instance = this;
		}

		/// <summary>
		/// Pools command under key; one already pooled under that key is replaced.
		/// </summary>
		public void AddCommand(string key, string command)
		{
			lock (pool)
			{
				int index = pool.FindIndex(entry => entry.Key == key);
				if (index >= 0)
					pool.RemoveAt(index);
				pool.Add(new KeyValuePair<string, string>(key, command));
			}
		}

		public void RegisterHandler(string command, Action handler)
		{
			Action existing;
			handlers.TryGetValue(command, out existing);
			handlers[command] = existing + handler;
		}

		public void UnregisterHandler(string command, Action handler)
		{
			Action existing;
			if (handlers.TryGetValue(command, out existing))
				handlers[command] = existing - handler;
		}

		void ISystem.OnCreate()
		{
		}

		/// <summary>
		/// Runs the pooled commands; one no handler is registered for is dropped.
		/// </summary>
		void ISystem.OnUpdate(double dt)
		{
			KeyValuePair<string, string>[] commands;
			lock (pool)
			{
				commands = pool.ToArray();
				pool.Clear();
			}
			foreach (var command in commands)
			{
				Action handler;
				if (handlers.TryGetValue(command.Value, out handler))
					handler?.Invoke();
			}
		}

		void ISystem.OnDestroy()
		{
			if (instance == this)
				instance = null;
		}
	}
}
