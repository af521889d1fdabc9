using System;

namespace Ixtarex.Engine.Input
{
	/// <summary>
	/// An input whose actions a preset binds to the sources of the connected devices.
	/// </summary>
	public interface IBindableInput
	{
		/// <summary>
		/// The preset that binds this input; empty when it has none.
		/// </summary>
		string GetPresetName();

		void BindInputs(IInputDevice device, GameInputPreset preset);

		void UnBindInputs();

		/// <summary>
		/// A new source for the action actionName: the value given to it feeds the action. Null
		/// when the input has no such action.
		/// </summary>
		Action<float> GetSourceListener(string actionName);
	}
}
