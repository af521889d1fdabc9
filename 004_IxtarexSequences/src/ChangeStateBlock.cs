/*
 * Action block that, entered through In, switches the sequence host's state machine to a named
 * state and then continues through Out. Init creates and registers the In, Out and State
 * connections, so it must run before Run, which reads StateConnection and OutConnection. The state
 * name comes from the State data input when that input is linked, otherwise from the State block
 * property.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Change state", "Action")]
	public class ChangeStateBlock : ActionBlock
	{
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
			// A data connection typed as string, read by Run through GetValue<string>.
			InConnection = new Connection("In", this, ConnectionType.EventIn);
			OutConnection = new Connection("Out", this, ConnectionType.EventOut);
			StateConnection = new Connection("State", this, ConnectionType.Data, typeof(string));
			AddConnection(InConnection);
			AddConnection(OutConnection);
			AddConnection(StateConnection);
		}

		/// <summary>
		/// When the context's host is not a SequenceHost the state change is skipped, but the flow
		/// still continues through Out.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// The state comes from the State input when it is linked, else from the State property.
			(BaseHost.Of(context) as SequenceHost)?.StateMachine.ChangeState(StateConnection.Connected ? StateConnection.GetValue<string>(context) : State);
			// The default arguments mark the run completed and not terminated, with an Undefined
			// flow result.
			result.Set(OutConnection);
		}

		public Connection StateConnection
		{
			get
			{
				return stateConnection;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				stateConnection = value;
			}
		}

		public Connection InConnection
		{
			get
			{
				return inConnection;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				inConnection = value;
			}
		}

		public Connection OutConnection
		{
			get
			{
				return outConnection;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				outConnection = value;
			}
		}

		/// <summary>
		/// Used only while nothing is linked to the State input.
		/// </summary>
		[BlockProperty]
		public string State
		{
			get
			{
				return state;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				state = value;
			}
		}
	}
}
