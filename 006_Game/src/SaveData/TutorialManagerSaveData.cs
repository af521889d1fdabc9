using System.Collections.Generic;
using Newtonsoft.Json;
using Game.Components;
using Game.Tutorials;

namespace Game.SaveData
{
	/// <summary>
	/// Save data for tutorial manger:
	/// </summary>
	public class TutorialManagerSaveData : BaseSaveData
	{
		/// <summary>
		/// Gets or sets a value indicating whether can be saved:
		/// </summary>
		public bool CanBeSaved { get; set; } = false;

		/// <summary>
		/// Gets or sets the finished tutorials:
		/// </summary>
		[JsonProperty("finishedTutorials", ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public HashSet<string> FinishedTutorials { get; set; } = new HashSet<string>();


		/// <summary>
		/// Gets or sets which AB test version we're in for tutorials, if its null we haven't assigned a version yet
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public TutorialABTestVersion? ABVersion { get; set; } = null;
	}
}
