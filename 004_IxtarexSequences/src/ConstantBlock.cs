using System;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Constant", "Value")]
	public class ConstantBlock : ValueBlock
	{
		/// <summary>
		/// Keeps the text as entered alongside the object value.
		/// </summary>
		private string constantValueStr;
		private object constantValue;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ConstantBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
		}

		/// <summary>
		/// Overridden, so a constant reports its own data type instead of ValueBlock's.
		/// </summary>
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

		/// <summary>
		/// Marked Exposable, unlike Name.
		/// </summary>
		[BlockProperty(Exposable = true)]
		public string ConstantValue
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[BlockProperty]
		public override string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
