namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// An axis made of two actions, one each way: its value is the positive action's less the
	/// negative one's, from -1 to 1.
	/// </summary>
	public class InputActionAxis : InputAction
	{
		public InputActionAxis(string name, InputAction positive, InputAction negative)
			: base(name)
		{
			Positive = positive;
			Negative = negative;
		}

		public InputAction Positive { get; }

		public InputAction Negative { get; }

		internal void Update()
		{
			float value = Positive.Value - Negative.Value;
			SetValue(value < -1f ? -1f : value > 1f ? 1f : value);
		}
	}
}
