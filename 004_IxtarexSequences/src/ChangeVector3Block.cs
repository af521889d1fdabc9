using Ixtarex.Engine;
using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Internal, so it is visible only inside this assembly, and listed under Action/Vector3
	/// Operations.
	/// </summary>
	[SequenceBlock("Change Vector3", "Action/Vector3 Operations")]
	internal class ChangeVector3Block : ActionBlock
	{
		/// <summary>
		/// Nullable per axis, so an axis can be left unset, which is distinct from setting it to 0.
		/// </summary>
		private SequenceProperty<float?> modifiedX;
		private SequenceProperty<float?> modifiedY;
		private SequenceProperty<float?> modifiedZ;

		private Connection inConnection;

		private Connection outConnection;

		private Connection vector3Connection;

		private Connection resultConnection;

		public override string Text
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ChangeVector3Block()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
		}
	}
}
