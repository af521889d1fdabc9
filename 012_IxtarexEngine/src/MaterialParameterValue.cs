namespace Ixtarex.Engine
{
	/// <summary>
	/// One kept material parameter value, marked changed until the material uploads it.
	/// </summary>
	public class MaterialParameterValue
	{
		private object value;

		internal MaterialParameterValue(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public object Value
		{
			get { return value; }
			set
			{
				this.value = value;
				Changed = true;
			}
		}

		internal bool Changed { get; set; }
	}
}
