/* Stands in for the native core's touch and keyboard input. The core hands each touch and key of the
   device to the touch and keyboard callbacks that the program's InputManager registers; here no
   device is there, so the touches and keys that the program itself simulates
   (InputManager.SimulateInputEvent, as the automation toolbox does) go to those callbacks, as a
   device's would. Every other input entry is the generated one. */
#include <time.h>
#include "standin.h"

/* InputManager.OnTouchPadEvent; its bool result is marshalled as one byte. */
typedef uint8_t (*touch_pad_callback)(uint32_t type, int32_t touchPadIndex, uint64_t touchId, float touchForce, int16_t pointX, int16_t pointY, int64_t timestampMS);

/* InputManager.InputEventType's touch values. */
enum { TOUCHPAD_BEGAN = 217, TOUCHPAD_MOVED = 218, TOUCHPAD_ENDED = 219 };

/* InputManager.OnKeyboardEvent; its bool result is marshalled as one byte. */
typedef uint8_t (*keyboard_callback)(uint32_t type, uint16_t character, int32_t key, int32_t modifiers, int32_t rawKeyCode);

/* InputManager.InputEventType's key values. */
enum { KEY_PRESSED = 204, KEY_RELEASED = 205 };

static touch_pad_callback on_touch_pad;
static keyboard_callback on_keyboard;

static int64_t now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (int64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

static void send_touch(uint32_t type, int32_t id, int32_t x, int32_t y)
{
	if (on_touch_pad != NULL)
		on_touch_pad(type, 0, (uint64_t)id, type == TOUCHPAD_ENDED ? 0.0f : 1.0f, (int16_t)x, (int16_t)y, now_ms());
}

STANDIN_EXPORT void InputManager_RegisterInputCallbacks(void* self, void* mouseCallback, keyboard_callback keyboardCallback, void* gamepadConnectionCallback, void* gamepadPauseCallback, void* gamepadButtonCallback, void* gamepadCursorCallback, void* gamepadSensorCallback, touch_pad_callback touchPadCallback)
{
	on_touch_pad = touchPadCallback;
	on_keyboard = keyboardCallback;
}

STANDIN_EXPORT void InputManager_UnregisterInputCallbacks(void* self)
{
	on_touch_pad = NULL;
	on_keyboard = NULL;
}

STANDIN_EXPORT void InputManager_TouchPressEvent(void* self, uint8_t pressed, int32_t id, int32_t x, int32_t y)
{
	send_touch(pressed ? TOUCHPAD_BEGAN : TOUCHPAD_ENDED, id, x, y);
}

STANDIN_EXPORT void InputManager_TouchMoveEvent(void* self, int32_t id, int32_t x, int32_t y)
{
	send_touch(TOUCHPAD_MOVED, id, x, y);
}

STANDIN_EXPORT void InputManager_KeyboardEvent0(void* self, uint8_t pressed, int32_t key, int32_t rawKeyCode, int32_t modifiers)
{
	if (on_keyboard != NULL)
		on_keyboard(pressed ? KEY_PRESSED : KEY_RELEASED, 0, key, modifiers, rawKeyCode);
}

STANDIN_EXPORT void InputManager_KeyboardEvent(void* self, uint8_t pressed, int32_t key)
{
	InputManager_KeyboardEvent0(self, pressed, key, 0, 0);
}
