namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of the instance a block works on.
	/// </summary>
	public class InstanceField : CustomField
	{
		public InstanceField(string value) : base(value)
		{
		}

		/// <summary>
		/// The instance: the variable of that name, looked for from the running flow's scope out to
		/// the global one.
		/// </summary>
		public object Get(IScriptContext context)
		{
			if (string.IsNullOrEmpty(Value) || context == null)
				return null;
			return context.GetVariable(Value, VariableContext.Fiber) ?? context.GetVariable(Value, VariableContext.Sequence) ?? context.GetVariable(Value, VariableContext.Host) ?? context.GetVariable(Value, VariableContext.Global);
		}
	}
}
