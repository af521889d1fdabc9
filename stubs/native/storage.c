/* Stands in for the device's key-value stores that the native core wraps: the keychain behind
   SecureStorage and the user defaults behind AppPreferences. Values are kept in memory for the
   run, by key (the keys come as strings the caller made), so that what is saved can be read
   back; nothing is written to disk. */
#include "standin.h"

#define SECURE "SecureStorage:"
#define PREFS "AppPreferences:"

static const char* prefixed(const char* prefix, const char* key, char* buffer, size_t size)
{
	snprintf(buffer, size, "%s%s", prefix, key ? key : "");
	return buffer;
}

/* SecureStorage: StorageError is 0 for NoError, 3 for InvalidParams. */
STANDIN_EXPORT int SecureStorage_SaveValue(const char* key, const char* value)
{
	char name[1024];
	if (key == NULL || value == NULL)
		return 3;
	standin_set_str(NULL, prefixed(SECURE, key, name, sizeof name), value);
	return 0;
}

STANDIN_EXPORT const char* SecureStorage_GetValue_private(const char* key)
{
	char name[1024];
	return key == NULL ? NULL : standin_get_str(NULL, prefixed(SECURE, key, name, sizeof name));
}

STANDIN_EXPORT int SecureStorage_DeleteValue(const char* key)
{
	char name[1024];
	if (key == NULL)
		return 3;
	standin_set_str(NULL, prefixed(SECURE, key, name, sizeof name), NULL);
	return 0;
}

/* AppPreferences: each value is kept as the type it was set with. */
STANDIN_EXPORT unsigned char AppPreferences_PreferenceExists(const char* key)
{
	char name[1024];
	char probe;
	prefixed(PREFS, key, name, sizeof name);
	return standin_get_str(NULL, name) != NULL || standin_get(NULL, name, &probe, 1);
}

STANDIN_EXPORT const char* AppPreferences_GetPreferenceAsString(const char* key, const char* defaultValue)
{
	char name[1024];
	const char* value = standin_get_str(NULL, prefixed(PREFS, key, name, sizeof name));
	return value != NULL ? value : defaultValue;
}

STANDIN_EXPORT int AppPreferences_GetPreferenceAsInt(const char* key, int defaultValue)
{
	char name[1024];
	int value = defaultValue;
	standin_get(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
	return value;
}

STANDIN_EXPORT float AppPreferences_GetPreferenceAsFloat(const char* key, float defaultValue)
{
	char name[1024];
	float value = defaultValue;
	standin_get(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
	return value;
}

STANDIN_EXPORT unsigned char AppPreferences_GetPreferenceAsBool(const char* key, unsigned char defaultValue)
{
	char name[1024];
	unsigned char value = defaultValue;
	standin_get(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
	return value;
}

STANDIN_EXPORT void AppPreferences_SetPreference(const char* key, unsigned char value)
{
	char name[1024];
	standin_set(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
}

STANDIN_EXPORT void AppPreferences_SetPreference0(const char* key, int value)
{
	char name[1024];
	standin_set(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
}

STANDIN_EXPORT void AppPreferences_SetPreference1(const char* key, float value)
{
	char name[1024];
	standin_set(NULL, prefixed(PREFS, key, name, sizeof name), &value, sizeof value);
}

STANDIN_EXPORT void AppPreferences_SetPreference2(const char* key, const char* value)
{
	char name[1024];
	standin_set_str(NULL, prefixed(PREFS, key, name, sizeof name), value);
}
