using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A named value of a block: set in place (its immediate value), or taken from the connection
	/// linked to it; its default value stands when neither gives one.
	/// </summary>
	public class SequenceProperty
	{
		object immediateValue;
		object defaultValue;

		public string Name { get; set; }

		/// <summary>
		/// The connection the property takes its value through, when it is linked.
		/// </summary>
		public Connection Connection { get; set; }

		public virtual Type ValueType => typeof(object);

		public object Value
		{
			get { return Connection?.Value ?? immediateValue ?? defaultValue; }
			set { immediateValue = value; }
		}

		protected void SetImmediateValue(object value)
		{
			immediateValue = value;
		}

		protected void SetDefaultValue(object value)
		{
			defaultValue = value;
		}

		/// <summary>
		/// A variable getter may feed this property when the variable's type is the property's.
		/// </summary>
		public bool CanConnectVariable(string name, Type type)
		{
			return !string.IsNullOrEmpty(name) && (type == GetType() || ValueType.IsAssignableFrom(type));
		}
	}
}
