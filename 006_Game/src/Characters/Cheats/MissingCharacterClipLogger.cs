/*
 * Checks characters for animation clips: every board character and every selectable unit's splash
 * object is checked against the required clip names, and a report is logged only for characters
 * missing one.
 */
using System.Collections.Generic;
using System.Text;
using Game.DataTables;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Cheats
{
	internal static class MissingCharacterClipLogger
	{
		private static void LogCharacter(GameObject character, IEnumerable<string> requiredClips)
		{
			// Objects without an embedded animator are skipped unlogged.
			EmbeddedAnimatorComponent embeddedAnimatorComponent = character.FindComponentByName("EmbeddedAnimator") as EmbeddedAnimatorComponent;
			if (embeddedAnimatorComponent == null)
			{
				return;
			}
			CharacterData characterData = character.DataManager["CharacterData"] as CharacterData;
			bool anyClipMissing = false;
			// A character without CharacterData gets an empty name in the header.
			StringBuilder log = new StringBuilder($"==================> Character Name: {characterData?.Name}\n");
			requiredClips.ForEach(delegate(string clip)
			{
				log.Append("\t" + clip);
				if (embeddedAnimatorComponent.HasClip(clip))
				{
					log.Append("  -------> OK\n");
				}
				else
				{
					log.Append("  -------> NOT FOUND!!\n");
					anyClipMissing = true;
				}
			});
			// A character with all clips present produces no output.
			if (anyClipMissing)
			{
				Ixtarex.Logs.Log.Info(log.ToString());
			}
		}

		internal static void Log(IEnumerable<string> requiredClips, string header = "")
		{
			// Without a BoardModule the board pass is skipped.
			Game.Scripts.Script.GetModule<BoardModule>()?.ForeachCharacter(delegate(GameObject character)
			{
				LogCharacter(character, requiredClips);
			});
			IDataTable characterTable = DataManager.GetCharacterTable();
			Dictionary<int, Dependency> allUnits = CharacterSelectionData.GetAllUnits();
			foreach (CharacterData item in characterTable.Values<CharacterData>())
			{
				// Only table entries present in the unit selection list are looked up, by their
				// template's splash object name.
				if (allUnits.ContainsKey(item.GUID))
				{
					GameObject val = Instantiator.FindByName("ui_unitselection_unit_splash_" + item.Template);
					if (val != null)
					{
						LogCharacter(val, requiredClips);
					}
				}
			}
		}
	}
}
