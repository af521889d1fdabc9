/*
 * Keeps play time in the TimeTokens of PlayTimeSaveData. OnValueChanged runs when the app pauses,
 * before serialization, and at creation when no unsaved token exists. unsavedPlayTimeStart is
 * reset at creation and on resume.
 */
using JetBrains.Annotations;
using Game.SaveData;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using static Game.SaveData.PlayTimeSaveData;

namespace Game.Components
{
	[Component("Components/PlayTime")]
	public partial class PlayTime : PermanentComponent<PlayTimeSaveData>
	{
		DateTimeOffset unsavedPlayTimeStart;

		protected override void OnCreate()
		{
			Application.OnPause.AddListener(OnValueChanged);
			Application.OnResume.AddListener(OnAppResumed);
			if (SaveData.TimeTokens.ContainsKey(TimeKey.UnsavedPlayTime))
			{
				// Keeps the stored token's date and puts in the current time of day. For example,
				// day D at 10:00 with the current time at 14:30 becomes D at 14:30.
				SaveData.TimeTokens[TimeKey.UnsavedPlayTime] = SaveData.TimeTokens[TimeKey.UnsavedPlayTime].Date + timeSources.CurrentTime.TimeOfDay;
			}
			else
			{
				OnValueChanged(false);
			}
			unsavedPlayTimeStart = timeSources.CurrentTime;
		}

		public override void OnBeforeSerialize()
		{
			OnValueChanged(false);
		}

		void OnAppResumed()
		{
			unsavedPlayTimeStart = timeSources.CurrentTime;
		}
	}
}
