namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// Two axes read together, such as a stick: X across and Y along.
	/// </summary>
	public class InputActionDoubleAxis
	{
		public InputActionDoubleAxis(string name, InputActionAxis x, InputActionAxis y)
		{
			Name = name;
			X = x;
			Y = y;
		}

		public string Name { get; }

		public InputActionAxis X { get; }

		public InputActionAxis Y { get; }

		public Vector2 Value
		{
			get { return new Vector2(X.Value, Y.Value); }
		}
	}
}
