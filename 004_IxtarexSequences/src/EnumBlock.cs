/*
 * Value block for an enum value, chosen through an EnumType field and an EnumValue field that
 * appear as block properties. It declares a TypeNameChanged event and a protected virtual
 * OnTypeNameChanged that derived blocks can override. DataType and GetConnection both read as null
 * here.
 */
using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Enum", "Value")]
	public class EnumBlock : ValueBlock
	{
		/// <summary>
		/// The chosen enum type and value, held as the custom field types that the block properties
		/// expose.
		/// </summary>
		private EnumTypeField enumType;
		private EnumValueField enumValue;
		private EventHandler<EventArgs> typeNameChangedHandler;

		private Connection getConnection;

		private object objectValue;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public EnumBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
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
		protected virtual void OnTypeNameChanged()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void PropertyBlock_Changed(object sender, System.EventArgs e)
		{
		}

		[BlockProperty]
		public EnumTypeField EnumType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Exposable, like ConstantValue on ConstantBlock, while EnumType is not.
		/// </summary>
		[BlockProperty(Exposable = true)]
		public EnumValueField EnumValue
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

		public event EventHandler<EventArgs> TypeNameChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public Connection GetConnection
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}
	}
}
