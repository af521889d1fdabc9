using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A level's validation targets pass only when what they check is there, and the validator
	/// logs each one's result under the level's file name.
	/// </summary>
	public class ValidationTests
	{
		sealed class Recorder : ILogger
		{
			public readonly List<string> Lines = new List<string>();

			public void EntryAdded(LogEntry entry)
			{
				// Other tests log from their own threads meanwhile.
				lock (Lines)
					Lines.Add(entry.Message);
			}
		}

		[Fact]
		public void ATargetPassesOnlyWhenWhatItChecksIsThere()
		{
			Assert.False(new NullValidateTarget { TargetName = "Spawner" }.Test);
			Assert.True(new NullValidateTarget { Target = new object(), TargetName = "Spawner" }.Test);
			Assert.False(new EmptyCollectionValidateTarget { TargetName = "Goals" }.Test);
			Assert.False(new EmptyCollectionValidateTarget { Target = new List<int>(), TargetName = "Goals" }.Test);
			Assert.True(new EmptyCollectionValidateTarget { Target = new List<int> { 1 }, TargetName = "Goals" }.Test);
		}

		[Fact]
		public void EachResultIsLoggedUnderTheLevelsFileName()
		{
			var recorder = new Recorder();
			Log.AddLogger(recorder);
			try
			{
				new Validator
				{
					FileName = "Forest.level",
					ValidateTargets = new ValidateTarget[]
					{
						new NullValidateTarget { TargetName = "Spawner" },
						new EmptyCollectionValidateTarget { Target = new List<int> { 1 }, TargetName = "Goals" },
					},
				}.Validate();
			}
			finally
			{
				Log.RemoveLogger(recorder);
			}

			Assert.Contains("[ValidateTarget] Validation failed for Forest.level: Spawner is set", recorder.Lines);
			Assert.Contains("[ValidateTarget] Validation passed for Forest.level: Goals is not empty", recorder.Lines);
		}
	}
}
