/*
 * Saves campaign customizations as a string-to-integer map under "customizations"; outside code
 * can write it but not read it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.SaveData
{
	public class CampaignSaveData : BaseSaveData
	{
		[JsonProperty("customizations")]
		public Dictionary<string, int> Customizations { set; private get; }
	}
}
