using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace XamariniOSLauncher
{
	class Program
	{
		/// <summary>
		/// The program's start, as on the phone: the native core (here its stand-in) is mapped in,
		/// the command line is read into the application's arguments, and the native main loop is
		/// started. The loop creates the application once it is ready and runs the frames until the
		/// program stops itself, or until the main world has run the frames that --frames gives; then
		/// the application is destroyed.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
			GameApplication.Arguments arguments;
			int frames;
			if (!ParseArguments (args, out arguments, out frames)) {
				Environment.ExitCode = 2;
				return;
			}

			Stubs.NativeStandIn.Map (typeof (GameApplication).Assembly);
			Stubs.Online.OnlineStandIns.Install ();
			// Template errors go to the crash reporter.
			MainLoop.InstallCrashReporter (() => Ixtarex.Templates.TemplateActivator.DefaultErrorHandler = new Game.Firebase.CrashlyticsErrorHandler ());
			MainLoop.SetOnEnded (OnEnded);
			MainLoop.Start (args, MainLoop.ModeType.NativeHostsDotNet, argument => {
				var application = GameApplication.Create (arguments);
				if (frames > 0)
					StopAfterWorldFrames (application, frames);
				return 0;
			});
			GameApplication.Destroy ();
		}

		/// <summary>
		/// The frames the main world has run, which the end of the loop reports.
		/// </summary>
		static int worldFrames;

		/// <summary>
		/// Stops the loop once the main world has run the given number of frames. The frames that
		/// read the game definition, before the world is made, run as fast as the loop goes, so
		/// they are not counted.
		/// </summary>
		static void StopAfterWorldFrames (GameApplication application, int frames)
		{
			worldFrames = 0;
			SendOrPostCallback count = null;
			count = state => {
				if (application.World != null && ++worldFrames >= frames)
					MainLoop.Stop ();
				else
					application.Context.Post (count, null);
			};
			application.Context.Post (count, null);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public Program ()
		{
		}

		/// <summary>
		/// Each option names a field of GameApplication.Arguments, in any case and with or without
		/// dashes between words: "--level Levels/One", "--data-paths a:b", "--headless". A flag
		/// takes no value; any other field takes the next argument, or the text after "=".
		/// "--frames N" is the launcher's own. Arguments.Args keeps the whole command line.
		/// </summary>
		internal static bool ParseArguments (string[] args, out GameApplication.Arguments arguments, out int frames)
		{
			arguments = new GameApplication.Arguments ();
			arguments.Args = args;
			frames = 0;

			for (int i = 0; i < args.Length; i++) {
				var option = args [i];
				string value = null;
				if (!option.StartsWith ("-", StringComparison.Ordinal)) {
					Console.Error.WriteLine ("Unexpected argument: " + option);
					return false;
				}
				int equals = option.IndexOf ('=');
				if (equals >= 0) {
					value = option.Substring (equals + 1);
					option = option.Substring (0, equals);
				}
				var name = option.TrimStart ('-').Replace ("-", "").Replace ("_", "");

				if (string.Equals (name, "frames", StringComparison.OrdinalIgnoreCase)) {
					if (value == null && i + 1 < args.Length)
						value = args [++i];
					if (!int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out frames) || frames < 0) {
						Console.Error.WriteLine ("--frames takes a number of frames, not " + (value ?? "nothing"));
						return false;
					}
					continue;
				}

				var field = typeof (GameApplication.Arguments).GetField (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (field == null || field.Name == "Args") {
					Console.Error.WriteLine ("Unknown option: " + option);
					return false;
				}
				if (field.FieldType == typeof (bool)) {
					bool switchOn = true;
					if (value != null && !bool.TryParse (value, out switchOn)) {
						Console.Error.WriteLine (option + " is true or false, not " + value);
						return false;
					}
					field.SetValue (arguments, switchOn);
					continue;
				}
				if (value == null) {
					if (i + 1 >= args.Length) {
						Console.Error.WriteLine (option + " takes a value");
						return false;
					}
					value = args [++i];
				}
				if (field.FieldType == typeof (int?)) {
					int number;
					if (!int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
						Console.Error.WriteLine (option + " takes a number, not " + value);
						return false;
					}
					field.SetValue (arguments, number);
				}
				else
					field.SetValue (arguments, value);
			}
			return true;
		}

		static void OnEnded ()
		{
			Log.Info ("Main loop ended after " + worldFrames + " frames of the world");
		}
	}
}
