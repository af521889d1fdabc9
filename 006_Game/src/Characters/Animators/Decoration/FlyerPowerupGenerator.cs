/*
 * On skill cluster activation, decides whether to start a flyer effect and starts it at the
 * cluster's lowest element. The choice depends on the shouldGenerateFlyerFx flag. When the owning
 * skill is a GenerateFlyerForClusterSkill, it also depends on how many cluster pieces belong to
 * that skill's character. Each ended flyer clip destroys its object, removes it from
 * flyerGameObjectsManager and decrements flyerCount, and the last one leads to OnSkillOverTotally.
 * Tile replacement events highlight a tile through Highlight2DCreator, and OnStop stops listening
 * for them.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Util;
using Game.Animation;
using Game.Characters.Animators.Decoration.FlyerPowerupGeneration;
using Game.Scripts.CharacterSkills;
using ClusterElement = Game.Scripts.TapLogic.ClusterElement;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/FlyerPowerupGenerator", false)]
	public partial class FlyerPowerupGenerator : Decorator, IFastAccess
	{
		private string tileToPlaceParentName;

		private Vector3 tileToPlaceParentScale;

		private Time flyerAdditionalDelay;

		private int flyerCount;

		private bool shouldGenerateFlyerFx;

		FlyerGameObjectsManager flyerGameObjectsManager;

		public string TileToPlaceParentName
		{
			set
			{
				tileToPlaceParentName = value;
			}
		}

		public Vector3 TileToPlaceParentScale
		{
			set
			{
				tileToPlaceParentScale = value;
			}
		}

		public Time FlyerAdditionalDelay
		{
			set
			{
				flyerAdditionalDelay = value;
			}
		}

		private CharacterSkill CharacterSkill
		{
			get
			{
				// Takes the last entry returned by GetComponentsInParent; an empty array gives
				// null.
				var skills = Node.GetComponentsInParent<CharacterSkill> ();
				int skillsLength = skills.Length;
				bool noSkill = skillsLength <= 0;
				var skill = noSkill ? 
				null : 
				skills [skillsLength - 1];
				
				var isSkillSet = !skill.IsNull ();
				return isSkillSet ? skill : null;
			}
		}

		private int FlyerCount
		{
			set
			{
				flyerCount = value;
			}
		}

		public override void OnSkillClusterActivated (Cluster cluster)
		{
			base.OnSkillClusterActivated (cluster);

			CreateFlyersForCluster (cluster);
		}

		public override void OnStop ()
		{
			StopListenEventManager ();
		}

		private void CreateFlyersForCluster (Cluster cluster)
		{
			var characterSkill = CharacterSkill;
			var hasCharacterSkill = 
			characterSkill != null && 
			characterSkill is GenerateFlyerForClusterSkill;
			var characterSkill_in_CharacterSkill = default(GenerateFlyerForClusterSkill);
			if (hasCharacterSkill)
			{
				characterSkill_in_CharacterSkill = characterSkill as GenerateFlyerForClusterSkill;
			}

			// If the flag is false, the result stays false. If the flag is true and there is no
			// flyer skill, it stays true. With a flyer skill, it needs a config and at least
			// MinClusterPieces elements of the skill's character; for example, 3 matching pieces
			// against a minimum of 4 gives false.
			var me_shouldGenerateFlyerFx_Value = 
			!shouldGenerateFlyerFx ? false : 
			!hasCharacterSkill
			|| (!characterSkill_in_CharacterSkill.GenerateFlyerForClusterConfig.IsNull ()
			&& cluster.CountBy(ce=>ce.CharacterId == characterSkill.Character.Id) >= characterSkill_in_CharacterSkill.GenerateFlyerForClusterConfig.MinClusterPieces);
			// The result is written back into the field, so a false outcome carries over into
			// later activations.
			shouldGenerateFlyerFx = me_shouldGenerateFlyerFx_Value;
			var generatesFlyerFx = shouldGenerateFlyerFx;
			if (generatesFlyerFx)
			{
				StartFlyerFx (cluster.LowestClusterElement);
			}
		}

		private void StartFlyerFx (ClusterElement clusterElement)
		{
		}

		private void FlyerFXClipEnd (ClusterElement clusterElement)
		{
			// The object is looked up and destroyed before its manager entry is removed, because
			// the lookup depends on that entry.
			var flyerGameObjectLogic = flyerGameObjectsManager.GetGameObjectLogicForClusterElement (clusterElement);
			flyerGameObjectLogic.EngineObject.Destroy ();
			flyerGameObjectsManager.RemoveGameObjectLogicForClusterElement (clusterElement);
			// This is a pre-decrement: a flyerCount of 1 becomes 0 and counts as the last flyer,
			// and a count already at 0 becomes -1 and also counts as last.
			var isLastFlyer = --flyerCount <= 0;
			if (isLastFlyer)
			{
				OnSkillOverTotally ();
			}
		}

		private void OnSkillOverTotally ()
		{
			// The unsubscription is queued as an action instead of running now, and it is skipped
			// when characterSkill is null.
			Game.GameObject.Actions += () => 
				{
					if (characterSkill != null)
					{
						characterSkill.OnSkillOverTotally -= OnSkillOverTotally;
					}
				};
		}

		private void StartListenEventManager ()
		{
			EventManager.Tile_Util_OnReplacing += OnTileReplacing;
		}

		private void StopListenEventManager ()
		{
			EventManager.Tile_Util_OnReplacing -= OnTileReplacing;
		}

		private void OnTileReplacing (Tile newTile, Tile tileToReplace)
		{
			var me = this;
			var tileReplacingIsValid = 
			me.destroyedIndexes.Length <= 0 || me.destroyedIndexes.Contains (tileToReplace.LinearIndex);
			if (tileReplacingIsValid)
			{
				HighlightTile (parentTile);
			}
		}

		private void HighlightTile (Tile tile)
		{
			var me = this;
			// Highlight2DCreator is looked up again on every call rather than cached.
			var highlight2DCreatorComponent = me.GetComponent<Highlight2DCreator> ();
			highlight2DCreatorComponent.HighlightTile (tile);
		}

		public FlyerPowerupGenerator()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Each token writes one setting at level 0 only; any other token or level is ignored.
			switch (token)
			{
				case 812:
					{
						switch (level)
						{
							case 0:
								tileToPlaceParentName = (string)value;
								break;
						}
						break;
					}
				case 813:
					{
						switch (level)
						{
							case 0:
								tileToPlaceParentScale = (Vector3)value;
								break;
						}
						break;
					}
				case 814:
					{
						switch (level)
						{
							case 0:
								flyerAdditionalDelay = (Time)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
