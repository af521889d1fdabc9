using System;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// One thing the player can do (jump, move left, ...), with the value its sources give it: 0
	/// at rest, up to 1 (or down to -1) when fully pressed.
	/// </summary>
	public class InputAction
	{
		public InputAction(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public float Value { get; private set; }

		public bool IsPressed
		{
			get { return Value != 0f; }
		}

		/// <summary>
		/// Raised when the value changes.
		/// </summary>
		public event Action<InputAction> Changed;

		internal void SetValue(float value)
		{
			if (value == Value)
				return;
			Value = value;
			Changed?.Invoke(this);
		}
	}
}
