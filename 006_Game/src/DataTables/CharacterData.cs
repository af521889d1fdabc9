using System;
using System.Collections.Generic;
using System.Diagnostics;
using Game.Items;
using Game.Rewards;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;

namespace Game.DataTables
{
	public partial class CharacterData : GenericElement<string>, IInventoryItem, IReward, IEquatable<IInventoryItem>
	{

		/// <summary>
		/// The character's id: the inventory and the rewards know the character by it, and the
		/// localization keys below are built from it.
		/// </summary>
		public String Id { get; set; }

		/// <summary>
		/// The asset bundle and mesh to use for the "Card" mode representation of this character.
		/// </summary>
		public String Mesh { get; set; }

		public String SkillId { private get; set; }

		public String IPId { private get; set; }

		/// <summary>
		/// Enabled, like most fields here, has a private getter and can only be set from outside.
		/// </summary>
		public Boolean Enabled { private get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CharacterType characterType;
		public CharacterType CharacterType { get { return this.characterType; } set { this.characterType = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Int32 unlockLevel;
		/// <summary>
		/// Only used for non-player character
		/// Level required to unlock this character in Map (Island? TLE?) mode
		/// </summary>
		public Int32 UnlockLevel { private get { return this.unlockLevel; } set { this.unlockLevel = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Int32 compensationGoldValue;
		/// <summary>
		/// Only for NPC
		/// Value of Gold to be recollected when this character is unlocked again
		/// </summary>
		public Int32 CompensationGoldValue { get { return this.compensationGoldValue; } set { this.compensationGoldValue = value; } }

		/// <summary>
		/// encourage tools real-time texts this character can use when executing skill
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<String> encourageTexts1;
		public List<String> EncourageTexts1 { private get { return this.encourageTexts1; } set { this.encourageTexts1 = value; } }

		/// <summary>
		/// encourage tools real-time texts this character can use when executing skill
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<String> encourageTexts2;
		public List<String> EncourageTexts2 { private get { return this.encourageTexts2; } set { this.encourageTexts2 = value; } }

		/// <summary>
		/// encourage tools real-time texts this character can use when executing skill
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<String> encourageTexts3;
		public List<String> EncourageTexts3 { private get { return this.encourageTexts3; } set { this.encourageTexts3 = value; } }

		/// <summary>
		/// encourage tools real-time texts this character can use when executing skill
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<String> encourageTexts4;
		public List<String> EncourageTexts4 { private get { return this.encourageTexts4; } set { this.encourageTexts4 = value; } }

		/// <summary>
		/// Skill charge speed for this character.
		/// Values should be = ["fast" | "medium" | "low" ]
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		String skillChargeSpeed;
		public String SkillChargeSpeed { private get { return this.skillChargeSpeed; } set { this.skillChargeSpeed = value; } }

		/// <summary>
		/// Keys follow "Characters_&lt;Id&gt;_&lt;suffix&gt;", so Id "Hero" gives
		/// "Characters_Hero_Name". A null Id concatenates as empty and gives "Characters__Name".
		/// </summary>
		public LocId NameLocId { get { return LocId.FromString("Characters_" + this.Id + "_Name"); } }
		public LocId ShortDescLocId { get { return LocId.FromString("Characters_" + this.Id + "_ShortDesc"); } }
		public LocId LongDescLocId { get { return LocId.FromString("Characters_" + this.Id + "_LongDesc"); } }
		/// <summary>
		/// Icon name built from the skill, so SkillId "Fire" gives "UI_Gallery_Icon_Fire".
		/// </summary>
		public String UI_SkillType { get { return "UI_Gallery_Icon_" + this.SkillId; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		String island;
		public String Island { private get { return this.island; } set { this.island = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Int32 unlockOrder;
		public Int32 UnlockOrder { private get { return this.unlockOrder; } set { this.unlockOrder = value; } }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		String tle;
		public String TLE { private get { return this.tle; } set { this.tle = value; } }

		/// <summary>
		/// The POI customization this character unlocks; null when it unlocks none.
		/// </summary>
		public String CustomizationID { get; set; }

		/// <summary>
		/// An exclusive character is offered on its own; the others by their group (attacker, jumper,
		/// gliding), the best star rank first.
		/// </summary>
		public bool Exclusive { get; set; }

		public String Group { get; set; }

		public Int32 StarRank { get; set; }

		/// <summary>
		/// An inventory item is this character when it has the same id.
		/// </summary>
		public bool Equals(IInventoryItem other)
		{
			return other != null && this.Id == other.Id;
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as IInventoryItem);
		}

		public override int GetHashCode()
		{
			return this.Id == null ? 0 : this.Id.GetHashCode();
		}

		public String Name => Id;

		/// <summary>
		/// The POI the character lives at on the campaign map; null while it has none.
		/// </summary>
		public Game.Components.CampaignMap.Locations.Poi MainPoiOfCharacter { get; set; }

		/// <summary>
		/// Whether the character stands on the map while the map's characters are shown or hidden:
		/// an enabled character is shown with them and never while they are hidden.
		/// </summary>
		public bool IsOnMap(bool show) => show && Enabled;

		/// <summary>
		/// The character's skill animations: a token the character table maps to the animation,
		/// and the ability's effects and sound.
		/// </summary>
		public AbilityAnimation[] AbilityAnimationData { get; set; } = new AbilityAnimation[0];

		/// <summary>
		/// A character of a timed event (its TLE is set), or of an island (its Island is set).
		/// </summary>
		public bool IsEventCharacter => !string.IsNullOrEmpty(TLE);

		public bool IsIslandCharacter => !string.IsNullOrEmpty(Island);

		public class AbilityAnimation
		{
			public String Token { get; set; }

			public AbilityEffects Ability { get; set; } = new AbilityEffects();
		}

		public class AbilityEffects
		{
			public List<String> FXs { get; set; } = new List<String>();

			public String Sound { get; set; }
		}

		/// <summary>
		/// Every character of the character table; none while no table is loaded.
		/// </summary>
		public static IEnumerable<CharacterData> all => Game.Components.Find.First<CharacterDataTable>()?.Characters?.Values ?? (IEnumerable<CharacterData>)new CharacterData[0];
	}
	        
    public class IPData : GenericElement<String>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string id;
        public String Id { private get { return this.id; } set { this.id = value; } }
    }

	public class CharacterPoolData
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		string characterId;
		public String CharacterId { private get { return this.characterId; } set { this.characterId = value; } }
	}
}
