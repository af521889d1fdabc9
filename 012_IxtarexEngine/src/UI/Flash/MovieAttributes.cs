namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// What a movie clip definition tells about an object its timeline places: the class it is
	/// made as.
	/// </summary>
	public class MovieAttributes
	{
		public string ClassName { get; }

		public MovieAttributes(string className)
		{
			ClassName = className;
		}
	}
}
