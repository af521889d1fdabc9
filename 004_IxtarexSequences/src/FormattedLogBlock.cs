using System;
using System.Collections.Generic;
using Ixtarex.Logs;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Formatted Log", "Debug")]
	class FormattedLogBlock : ActionBlock
	{
		List<Connection> connectionPool;

		Connection inConnection;
		Connection outConnection;
		List<Connection> parameters;

		SequenceProperty<string> formatProperty;
		SequenceProperty<LogLevel> logLevelProperty;

		public override string Text
		{
			get
			{
				return "FormattedLog";
			}
		}

		Connection LastConnection
		{
			get
			{
				// Throws when parameters is empty.
				return parameters[parameters.Count - 1];
			}
		}

		public uint ArgumentCount
		{
			get
			{
				// One less than the parameter count. For example, 3 parameters report 2 arguments.
				return (uint)(parameters.Count - 1);
			}
		}

		public FormattedLogBlock()
		{
		}

		void CreateArgument()
		{
			// Picks the template by the current parameter count, clamped to the last pool entry.
			// For example, a pool of 3 with 5 parameters uses index 2. An empty pool gives index
			// -1 and throws.
			var connection = connectionPool[Math.Min(parameters.Count, connectionPool.Count - 1)];
			var parameter = new Parameter(connection.Name, connection.Category, connection.IsInput, connection.IsFlow, connection.IsDynamic, connection.Type, true);
			// Inserted before the final entry, so that entry stays last. For example, a count of 4
			// inserts at index 3.
			ParameterConnections.Insert(ParameterConnections.Count - 1, parameter);
			parameters.Add(parameter);
		}

		void DeleteLastArgument()
		{
			var con = LastConnection;

			con.Name = "RemovedParameter";

			ParameterConnections.Remove(con);
			parameters.Remove(con);
		}

		void OnAddLink(object sender, EventArgs e)
		{
			CreateArgument();
		}

		void OnRemoveLink(object sender, EventArgs e)
		{
			// Throws if the sender is not a Connection.
			var argumentConnection = (Connection)sender;
			ParameterConnections.Remove(argumentConnection);
			parameters.Remove(argumentConnection);
			// Replaces the removed argument with a fresh one, so the count stays the same.
			CreateArgument();
		}

		internal void SetConnectionCount(int value)
		{
			// After Clear, inICount equals value floored at 0. For example, a value of 3 creates 3
			// arguments, and 0 or less returns with none.
			parameters.Clear();
			int inICount = Math.Max(0, value - parameters.Count);
			if (inICount <= 0)
				return;

			for (int index = parameters.Count - 1; index > value - 1; index--)
			{
				parameters.RemoveAt(index);
				ParameterConnections.RemoveAt(index);
			}
			for (int i = 0; i < inICount; i++)
			{
				// Throws before any argument is created when the pool is missing.
				if (connectionPool == null)
					throw new NullReferenceException("connectionPool is null!");
				CreateArgument();
			}
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}

	}
}
