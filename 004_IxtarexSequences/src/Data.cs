using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A data connection, backed by a block property when it has one.
	/// </summary>
	public class Data : Connection
	{
		internal SequenceProperty property;

		public Data(string name, Block block, SequenceProperty property, Type dataType) : base(name, block, ConnectionType.Data, dataType)
		{
			this.property = property;
			if (property != null)
				property.Connection = this;
		}

		/// <summary>
		/// Writes the value into the backing property and the context.
		/// </summary>
		public void Set(IScriptContext context, object value)
		{
			if (property != null)
				property.Value = value;
			Value = value;
			context?.SetValue(Name, value);
		}
	}
}
