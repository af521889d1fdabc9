/*
 * Logs a formatted message from a sequence. Init builds the In and Out flow connections, the
 * Format and LogLevel data inputs, a pool of ten argument templates named {0} to {9}, and one
 * argument, which stays the spare. Linking an argument adds a new spare through its link events.
 * Run passes every argument but the last to string.Format. Init has to run before Run or
 * SetConnectionCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Formatted Log", "Debug")]
	class FormattedLogBlock : ActionBlock
	{
		/// <summary>
		/// Templates only: each argument is a new Parameter copied from one of these, not the
		/// template itself.
		/// </summary>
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
				return parameters[parameters.Count - 1];
			}
		}

		/// <summary>
		/// Leaves out the unlinked spare at the end: with three arguments, only {0} and {1} reach
		/// the format.
		/// </summary>
		public uint ArgumentCount
		{
			get
			{
				return (uint)(parameters.Count - 1);
			}
		}

		public FormattedLogBlock()
		{
		}

		/// <summary>
		/// The flow connections, the format and the log level, and one spare argument: linking the
		/// last argument adds another, named after its place in the format ({0} to {9}).
		/// </summary>
		public override void Init()
		{
			inConnection = AddConnection("In", ConnectionType.EventIn);
			formatProperty = new SequenceProperty<string>("Format");
			logLevelProperty = new SequenceProperty<LogLevel>("LogLevel");
			AddConnection(new Data(formatProperty.Name, this, formatProperty, typeof(string)));
			AddConnection(new Data(logLevelProperty.Name, this, logLevelProperty, typeof(LogLevel)));
			outConnection = AddConnection("Out", ConnectionType.EventOut);
			connectionPool = Enumerable.Range(0, 10).Select(index => new Connection("{" + index + "}", this, ConnectionType.Data, typeof(object))).ToList();
			parameters = new List<Connection>();
			SetConnectionCount(1);
		}

		void CreateArgument()
		{
			// Past ten arguments the index stays at 9, so every later one is also named {9}.
			var connection = connectionPool[Math.Min(parameters.Count, connectionPool.Count - 1)];
			var parameter = new Parameter(connection.Name, connection.Category, connection.IsInput, connection.IsFlow, connection.IsDynamic, connection.Type, true);
			// Inserted in front of the last parameter connection rather than appended.
			ParameterConnections.Insert(ParameterConnections.Count - 1, parameter);
			parameters.Add(parameter);
			parameter.LinkAdded += OnAddLink;
			parameter.LinkRemoved += OnRemoveLink;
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
			// The new spare takes its name from the count of arguments left, not from the removed
			// one: removing {0} from {0},{1},{2} leaves {1},{2} and adds another {2}.
			var argumentConnection = (Connection)sender;
			ParameterConnections.Remove(argumentConnection);
			parameters.Remove(argumentConnection);
			CreateArgument();
		}

		internal void SetConnectionCount(int value)
		{
			// Every existing argument is dropped first, so the block ends with exactly value new
			// arguments, and none when value is zero or less.
			foreach (var existing in parameters)
				ParameterConnections.Remove(existing);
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
				if (connectionPool == null)
					throw new NullReferenceException("connectionPool is null!");
				CreateArgument();
			}
		}

		/// <summary>
		/// Logs the format with the values of the arguments, at the log level, and goes on.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// string.Format throws a FormatException if the format names a place beyond the
			// arguments passed, e.g. {1} with one linked argument.
			var arguments = parameters.Take((int)ArgumentCount).Select(parameter => parameter.GetValue<object>(context)).ToArray();
			Log.Write(new LogEntry(logLevelProperty.Value, string.Format(System.Globalization.CultureInfo.InvariantCulture, formatProperty.Value ?? string.Empty, arguments)));
			result.Set(outConnection);
		}

	}
}
