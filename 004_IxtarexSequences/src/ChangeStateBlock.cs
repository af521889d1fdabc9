using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Listed as "Change state" in the Action category.
	/// </summary>
	[SequenceBlock("Change state", "Action")]
	public class ChangeStateBlock : ActionBlock
	{
		/// <summary>
		/// The state, in and out connections are exposed through properties with private setters,
		/// so only this block assigns them.
		/// </summary>
		private Connection stateConnection;
		private Connection inConnection;
		private Connection outConnection;
		private string state;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ChangeStateBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
		}

		/// <summary>
		/// Overrides ActionBlock.Run. The outcome goes into the supplied RunResult rather than a
		/// return value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
		}

		public Connection StateConnection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		public Connection InConnection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		public Connection OutConnection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		/// <summary>
		/// Only State is marked as a block property. The connections are not.
		/// </summary>
		[BlockProperty]
		public string State
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
