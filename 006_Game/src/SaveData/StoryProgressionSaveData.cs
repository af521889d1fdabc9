using System.Collections.Generic;
using Newtonsoft.Json;


namespace Game.SaveData
{
	/// <summary>
	/// Story progression save data:
	/// </summary>
	public class StoryProgressionSaveData : BaseSaveData
	{
		/// <summary>
		/// Gets or sets the IDs of completed narrative that need marking as completed:
		/// </summary>
		public List<string> CompletedStoryNarrativeIdsToMark { get; set; }


		/// <summary>
		/// Gets or sets the IDs of unseen narratives fetched after resources received event:
		/// </summary>
		public List<string> NewStoryNarrativeIdsToCheck { get; set; }


		/// <summary>
		/// Gets or sets the IDs of active narrative ids returned by final algorithm:
		/// </summary>
		public List<string> ActiveStoryNarrativeIds { get; set; }
	}
}
