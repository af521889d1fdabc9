/*
 * Saves the selected character under "selectedCharacter"; outside code can write it but not read
 * it.
 */
using Newtonsoft.Json;

namespace Game.SaveData
{
	public class CharacterManagerSaveData : BaseSaveData
	{
		[JsonProperty("selectedCharacter")]
		public string SelectedCharacter{ set; private get; }
	}
}
