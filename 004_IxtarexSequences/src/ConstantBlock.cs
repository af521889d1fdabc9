/*
 * Value block that offers a constant through one Value output. The ConstantValue string is stored
 * both as text and as the object given to that output. Init creates the output and seeds it from
 * the stored value, so the constant reaches the output whether it is set before or after Init.
 */
using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Constant", "Value")]
	public class ConstantBlock : ValueBlock
	{
		private string constantValueStr;
		private object constantValue;

		/// <summary>
		/// The output the constant is read through.
		/// </summary>
		private Connection valueConnection;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ConstantBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
			// Data is assigned where a Connection is expected, so it is a kind of Connection; this
			// output is typed as object.
			valueConnection = new Data("Value", this, null, typeof(object));
			valueConnection.Value = constantValue;
			AddConnection(valueConnection);
		}

		public override Type DataType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ConstantBlock_Changed(object sender, System.EventArgs e)
		{
		}

		[BlockProperty(Exposable = true)]
		public string ConstantValue
		{
			get
			{
				return constantValueStr;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				constantValueStr = value;
				constantValue = value;
				// Before Init there is no output yet, and the value waits in constantValue until
				// Init copies it.
				if (valueConnection != null)
					valueConnection.Value = value;
			}
		}

		/// <summary>
		/// Only forwards to Block's Name, so that Name is marked as a block property here.
		/// </summary>
		[BlockProperty]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				base.Name = value;
			}
		}
	}
}
