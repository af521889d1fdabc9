namespace Ixtarex.Templates
{
	/// <summary>
	/// One named node of a templatable instance: its current value, its flags and, when the value
	/// is itself templatable, that instance.
	/// </summary>
	public class TemplatableChild
	{
		public TemplatableChild(string name, object value, Templatable.TemplateFlags flags, ITemplatable templatableInstance)
		{
			this.Name = name;
			this.Value = value;
			this.Flags = flags;
			this.TemplatableInstance = templatableInstance;
		}

		public string Name { get; private set; }

		public string NodeName => Name;

		public object Value { get; private set; }

		public Templatable.TemplateFlags Flags { get; private set; }

		public ITemplatable TemplatableInstance { get; private set; }
	}
}
