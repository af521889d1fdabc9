namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// A label a movie clip's timeline gives one of its frames.
	/// </summary>
	public class FrameLabel
	{
		public string Name { get; }

		public int Frame { get; }

		public FrameLabel(string name, int frame)
		{
			Name = name;
			Frame = frame;
		}
	}
}
