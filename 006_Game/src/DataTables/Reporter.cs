using System;
using System.Collections.Generic;
using Ixtarex.Logs;

namespace Game.DataTables
{
	/// <summary>
	/// Reports what the data tables find while they load: a block names what is being checked, and
	/// the errors logged inside it are reported under that name.
	/// </summary>
	public static class Reporter
	{
		[ThreadStatic]
		private static Stack<string> blocks;

		/// <summary>
		/// Opens a block titled by the formatted text; disposing the result closes it.
		/// </summary>
		public static IDisposable OpenBlock(string category, string format, params object[] args)
		{
			string title = category + ": " + string.Format(format, args);
			(blocks ??= new Stack<string>()).Push(title);
			Log.Debug(category, title);
			return new Block();
		}

		/// <summary>
		/// Logs an error under the innermost open block.
		/// </summary>
		public static void LogError(string message)
		{
			string title = blocks != null && blocks.Count > 0 ? blocks.Peek() : nameof(Reporter);
			Log.Error(title, message);
		}

		private sealed class Block : IDisposable
		{
			private bool disposed;

			public void Dispose()
			{
				if (!disposed && blocks != null && blocks.Count > 0)
				{
					blocks.Pop();
				}

				disposed = true;
			}
		}
	}
}
