/*
 * Forwards one simulated input event (coordinates, transform flag, raw key code, modifiers) to the
 * shared InputManager, which it looks up again on every call.
 */
namespace Ixtarex.Engine.Automation
{
    public class AutomationToolbox
    {
        InputManager inputManager;
		
        public void SimulateInputEvent(InputManager.InputEventType type, int inputId, int x, int y, InputManager.TransformPosition transformFlag, int rawKeyCode = 0, InputManager.ModifierCode modifiers = InputManager.ModifierCode.NoKey)
        {
            inputManager = InputManager.Instance;
            inputManager.SimulateInputEvent(type, inputId, x, y, transformFlag, rawKeyCode, modifiers);
        }
    }
}
