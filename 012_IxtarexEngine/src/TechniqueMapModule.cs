namespace Ixtarex.Engine
{
	/// <summary>
	/// A technique map file: the rules, read by the native renderer, that put one technique of a
	/// material in place of another.
	/// </summary>
	public class TechniqueMapModule
	{
		public TechniqueMapModule(string fileName)
		{
			FileName = fileName;
		}

		public string FileName { get; }
	}
}
