/* Stands in for the native core's main loop, which on the phone hosts .NET
   (MainLoop.ModeType.NativeHostsDotNet): MainLoop_Start calls the managed OnStarted callback, then
   runs the frame loop, calling each GameApplication's UpdateAppState and Update callbacks once a
   frame, until MainLoop_Stop (or the frame limit that the start may set), and then the OnEnded
   callback. Headless: it renders nothing; it keeps to the framerate limit when one is set. */
#include "standin.h"

#include <pthread.h>
#include <time.h>

enum { ModeNotStarted = -1, ModeNativeHostsDotNet = 0 };

typedef int32_t (*OnStartedFunction)(const char* argument);
typedef void (*VoidFunction)(void);
typedef uint8_t (*UpdateWorldsFunction)(double frameTime, double dt);

typedef struct Application
{
	struct Application* next;
	void* self;
	VoidFunction update_app_state;
	UpdateWorldsFunction update;
	VoidFunction others[7];
	float framerate_limit;
} Application;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Application* applications;
static VoidFunction on_ended;
static int32_t mode = ModeNotStarted;
static int started;
static volatile int stop_requested;
static int32_t frame_limit;
static int32_t frame_counter;
static double start_time = -1;
static double last_time;

static double now(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec + ts.tv_nsec / 1e9;
}

static Application* find_application(const void* self)
{
	for (Application* app = applications; app; app = app->next)
		if (app->self == self)
			return app;
	return NULL;
}

/* One frame: each application's state update, then its worlds' update with the frame's time. */
static void run_frame(void)
{
	double t = now();
	if (start_time < 0)
		start_time = last_time = t;
	float limit = 0;
	pthread_mutex_lock(&lock);
	for (Application* app = applications; app; app = app->next)
		if (app->framerate_limit > limit)
			limit = app->framerate_limit;
	pthread_mutex_unlock(&lock);
	if (limit > 0 && frame_counter > 0 && t - last_time < 1.0 / limit)
	{
		double wait = 1.0 / limit - (t - last_time);
		struct timespec ts = { (time_t)wait, (long)((wait - (time_t)wait) * 1e9) };
		nanosleep(&ts, NULL);
		t = now();
	}
	double dt = t - last_time;
	last_time = t;
	frame_counter++;
	for (Application* app = applications; app;)
	{
		/* A callback may destruct its application: take the next one first. */
		Application* next = app->next;
		if (app->update_app_state)
			app->update_app_state();
		if (app->update)
			app->update(t - start_time, dt);
		app = next;
	}
}

static void end_loop(void)
{
	if (!started)
		return;
	started = 0;
	mode = ModeNotStarted;
	if (on_ended)
		on_ended();
}

/* Joins the arguments into the one string that OnStarted takes. */
static char* join_arguments(int32_t argc, char** argv)
{
	size_t length = 1;
	for (int32_t i = 0; i < argc; i++)
		length += (argv[i] ? strlen(argv[i]) : 0) + 1;
	char* text = calloc(1, length);
	for (int32_t i = 0; i < argc; i++)
	{
		if (i > 0)
			strcat(text, " ");
		if (argv[i])
			strcat(text, argv[i]);
	}
	return text;
}

STANDIN_EXPORT int32_t MainLoop_Start(int32_t argc, char** argv, int32_t loopMode, OnStartedFunction onStarted)
{
	mode = loopMode;
	started = 1;
	stop_requested = 0;
	char* argument = join_arguments(argc, argv);
	int32_t result = onStarted ? onStarted(argument) : 0;
	free(argument);
	if (loopMode != ModeNativeHostsDotNet)
		return result;
	int32_t first = frame_counter;
	while (!stop_requested && (frame_limit <= 0 || frame_counter - first < frame_limit))
		run_frame();
	end_loop();
	return result;
}

STANDIN_EXPORT void MainLoop_SetOnEnded(VoidFunction onEnded)
{
	on_ended = onEnded;
}

/* Where .NET hosts the loop, it calls this once a frame. */
STANDIN_EXPORT void MainLoop_Loop(void)
{
	run_frame();
}

STANDIN_EXPORT void MainLoop_End(void)
{
	end_loop();
}

/* Ends the native loop after the current frame; where .NET hosts the loop, ends it now. */
STANDIN_EXPORT void MainLoop_Stop(void)
{
	stop_requested = 1;
	if (mode != ModeNativeHostsDotNet)
		end_loop();
}

STANDIN_EXPORT uint8_t MainLoop_IsStarted(void)
{
	return (uint8_t)started;
}

STANDIN_EXPORT int32_t MainLoop_GetMode(void)
{
	return mode;
}

STANDIN_EXPORT void MainLoop_Destruct(void* self)
{
	standin_free_handle(self);
}

/* The stand-in's own entry, for the start: the native loop ends after this many frames (0: no
   limit), as the phone's would when the player leaves the app. */
STANDIN_EXPORT void StandIn_SetFrameLimit(int32_t frames)
{
	frame_limit = frames;
}

STANDIN_EXPORT void* GameApplication_Construct(VoidFunction updateAppState, UpdateWorldsFunction update,
	VoidFunction appMinimized, VoidFunction appResumed, VoidFunction appFocusLost, VoidFunction appFocusGained,
	VoidFunction appWillCreateSurface, VoidFunction appSurfaceCreated, VoidFunction audioDeviceChanged)
{
	Application* app = calloc(1, sizeof(Application));
	app->self = standin_new_handle();
	app->update_app_state = updateAppState;
	app->update = update;
	VoidFunction others[7] = { appMinimized, appResumed, appFocusLost, appFocusGained, appWillCreateSurface, appSurfaceCreated, audioDeviceChanged };
	memcpy(app->others, others, sizeof(others));
	pthread_mutex_lock(&lock);
	Application** tail = &applications;
	while (*tail)
		tail = &(*tail)->next;
	*tail = app;
	pthread_mutex_unlock(&lock);
	return app->self;
}

STANDIN_EXPORT void GameApplication_Destruct(void* self)
{
	pthread_mutex_lock(&lock);
	for (Application** link = &applications; *link; link = &(*link)->next)
	{
		if ((*link)->self != self)
			continue;
		Application* app = *link;
		*link = app->next;
		free(app);
		break;
	}
	pthread_mutex_unlock(&lock);
	standin_free_handle(self);
}

STANDIN_EXPORT int32_t GameApplication_GetFrameCounter(void* self)
{
	return frame_counter;
}

STANDIN_EXPORT void GameApplication_SetFramerateLimit(void* self, float value)
{
	pthread_mutex_lock(&lock);
	Application* app = find_application(self);
	if (app)
		app->framerate_limit = value;
	pthread_mutex_unlock(&lock);
}

STANDIN_EXPORT float GameApplication_GetFramerateLimit(void* self)
{
	pthread_mutex_lock(&lock);
	Application* app = find_application(self);
	float value = app ? app->framerate_limit : 0;
	pthread_mutex_unlock(&lock);
	return value;
}
