using System;
using Game.Firebase;
using Ixtarex.Templates;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// Template errors reach the crash reporter (its stand-in keeps what it receives).
	/// </summary>
	public class CrashReportTests
	{
		public class Panel : ITemplatable
		{
			public int Width { get; set; }
		}

		[Fact]
		public void TemplateErrorsAreReportedAndExceptionsOnlyWhenAsked()
		{
			var handler = new CrashlyticsErrorHandler();
			var panel = new Panel();
			new TObject(new TValue("Width", 4), new TValue("Depth", 2)).ApplyTo(panel, ApplyOptions.Default, new TemplateContext { ErrorHandler = handler });
			Assert.Equal(4, panel.Width);
			Assert.Contains(typeof(Panel).FullName + ".Depth", string.Join("\n", FirebaseCrashlytics.Errors));

			var errors = FirebaseCrashlytics.Errors.Count;
			ITemplateErrorHandler reporter = handler;
			reporter.OnTemplateException(null, "quiet.json", new InvalidOperationException());
			Assert.Equal(errors, FirebaseCrashlytics.Errors.Count);

			handler.LogException = true;
			reporter.OnTemplateException(null, "broken.json", new InvalidOperationException("bad node"));
			Assert.Contains("broken.json", FirebaseCrashlytics.Errors[FirebaseCrashlytics.Errors.Count - 1]);
		}

		/// <summary>
		/// The start installs the crash reporter: the errors of a template the game loads reach it.
		/// </summary>
		[Fact]
		public void TheStartInstallsTheCrashReporterForTheTemplatesTheGameLoads()
		{
			Launcher.LauncherTests.RunMain("--headless", "--frames", "1");
			var panel = new Panel();
			new TObject(new TValue("Height", 2)).ApplyTo(panel, ApplyOptions.Default, new TemplateContext());

			Assert.Contains(typeof(Panel).FullName + ".Height", FirebaseCrashlytics.Errors[FirebaseCrashlytics.Errors.Count - 1]);
		}

		/// <summary>
		/// The reporter the start installs also hears a template applied without a context of its own.
		/// </summary>
		[Fact]
		public void TheStartsCrashReporterHearsTemplatesAppliedWithTheDefaultContext()
		{
			Launcher.LauncherTests.RunMain("--headless", "--frames", "1");
			new Panel().ApplyTo(new TObject(new TValue("Length", 2)));

			Assert.Contains(typeof(Panel).FullName + ".Length", string.Join("\n", FirebaseCrashlytics.Errors));
		}
	}
}
