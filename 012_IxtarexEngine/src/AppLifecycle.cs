using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The application's lifecycle as static events, for the objects (worlds) that follow it
	/// without holding the application: GameApplication raises them when the native core reports
	/// the app minimized, resumed, or its window losing or gaining the focus, after its own
	/// instance events.
	/// </summary>
	public static class AppLifecycle
	{
		public static event Action ApplicationMinimized;

		public static event Action ApplicationResumed;

		public static event Action ApplicationWindowFocusLost;

		public static event Action ApplicationWindowFocusGained;

		/// <summary>
		/// Whether the app's window has the focus: from the start until the core reports it lost.
		/// </summary>
		public static bool IsFocused { get; private set; } = true;

		internal static void OnApplicationMinimized() { ApplicationMinimized?.Invoke(); }

		internal static void OnApplicationResumed() { ApplicationResumed?.Invoke(); }

		internal static void OnApplicationWindowFocusLost() { IsFocused = false; ApplicationWindowFocusLost?.Invoke(); }

		internal static void OnApplicationWindowFocusGained() { IsFocused = true; ApplicationWindowFocusGained?.Invoke(); }
	}
}
