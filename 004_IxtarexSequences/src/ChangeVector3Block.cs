/*
 * Action block that copies its Vector3 data input to the Result data output, replacing each
 * component whose ModifiedX, ModifiedY or ModifiedZ property holds a value, then continues through
 * Out. It builds its connections in the constructor, so they exist as soon as the block does.
 */
using Ixtarex.Engine;
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Change Vector3", "Action/Vector3 Operations")]
	internal class ChangeVector3Block : ActionBlock
	{
		/// <summary>
		/// A null value keeps the matching component of the input.
		/// </summary>
		private SequenceProperty<float?> modifiedX;
		private SequenceProperty<float?> modifiedY;
		private SequenceProperty<float?> modifiedZ;

		private Connection inConnection;

		private Connection outConnection;

		private Connection vector3Connection;

		private Connection resultConnection;

		/// <summary>
		/// Text reads as null for this block, while its setter is still Block's.
		/// </summary>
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
			AddConnection(inConnection = new Connection("In", this, ConnectionType.EventIn));
			AddConnection(outConnection = new Connection("Out", this, ConnectionType.EventOut));
			AddConnection(vector3Connection = new Connection("Vector3", this, ConnectionType.Data, typeof(Vector3)));
			AddConnection(resultConnection = new Connection("Result", this, ConnectionType.Data, typeof(Vector3)));
			modifiedX = new SequenceProperty<float?>("ModifiedX");
			modifiedY = new SequenceProperty<float?>("ModifiedY");
			modifiedZ = new SequenceProperty<float?>("ModifiedZ");
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			var original = vector3Connection.GetValue<Vector3>(context);
			// Example: input (1, 2, 3) with only ModifiedY set to 5 gives Result (1, 5, 3); with
			// none set, Result equals the input.
			resultConnection.Value = new Vector3(modifiedX.Value ?? original.X, modifiedY.Value ?? original.Y, modifiedZ.Value ?? original.Z);
			result.Set(outConnection);
		}
	}
}
