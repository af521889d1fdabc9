/*
 * Loads character rows into a dictionary keyed by id and rebuilds that dictionary each time the
 * table refreshes. Filtered views build on it. The unlocked views keep only characters that the
 * first Inventory component holds as an item key, and they yield nothing when no inventory is
 * found. The Unlocked views, Items and the indexer are computed on each access, so they reflect
 * the current refresh and the current inventory.
 */
namespace Game.DataTables {
	 using System;
	 using System.Diagnostics;
	 using System.Collections.Generic;
	 using System.Linq;
	 using System.Reactive;
	 using System.Reactive.Subjects;
	 using System.Reactive.Disposables;
	 using System.Reactive.Linq;
	 using System.Collections;
	 using System.Collections.Concurrent;
	 using System.ComponentModel;
	 using System.Runtime.CompilerServices;
	 using Ixtarex.Aspects;
	 using Ixtarex.VSS;
	 using Ixtarex.Engine;
	 using Ixtarex.Sequences;
	 using Ixtarex.Util;
	 
	 using Manhattan;
	 using Newtonsoft.Json;
	 using System.Net.Http;
	 using Ixtarex.CaptainPlanet;
	 using Game.DataTables.Skills;
	 using Game.Inventories;
	
	[Component("DataTables/CharacterDataTable", true)]
	public class CharacterDataTable: CrmTableComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Stays null until the first refresh fills it, because nothing else shown assigns it;
		/// Items and the indexer check for that null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Dictionary<string, CharacterData> characters;
		
		/// <summary>
		/// Hands out the table's own dictionary, so a caller that changes it changes what every
		/// view here sees.
		/// </summary>
		public Dictionary<string, CharacterData> Characters
		{
			get { return characters; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
		
		public IEnumerable<CharacterData> EnabledCharacters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		
		public IEnumerable<CharacterData> EventCharacters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// The characters the player holds: a character is unlocked once it is in the inventory.
		/// </summary>
		public IEnumerable<CharacterData> Unlocked => Game.Components.Find.First<Inventory>() is Inventory inventory
			? characters.Values.Where(character => inventory.Items.ContainsKey(character))
			: Enumerable.Empty<CharacterData>();

		/// <summary>
		/// The character is taken from the unlocked set first, so an exclusive character that is
		/// missing from the inventory is left out.
		/// </summary>
		public IEnumerable<CharacterData> UnlockedExclusiveCharacters => Unlocked.Where(character => character.Exclusive);

		public IEnumerable<CharacterData> UnlockedNonExclusiveAttackerCharacters => UnlockedNonExclusive("attacker");

		public IEnumerable<CharacterData> UnlockedNonExclusiveJumperCharacters => UnlockedNonExclusive("jumper");

		public IEnumerable<CharacterData> UnlockedNonExclusiveGlidingCharacters => UnlockedNonExclusive("gliding");

		/// <summary>
		/// Both tests must hold, so an unlocked exclusive character with group "attacker" appears
		/// only among the exclusive characters, never in the attacker list.
		/// </summary>
		private IEnumerable<CharacterData> UnlockedNonExclusive(string group) => Unlocked.Where(character => !character.Exclusive && character.Group == group);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Dictionary<string, List<CharacterPoolData>> characterPools;
		
		public Dictionary<string, List<CharacterPoolData>> CharacterPools
		{
			get { return characterPools; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IReadOnlyDictionary<string, IPData> ips;
		
		public IReadOnlyDictionary<string, IPData> IPs
		{
			get { return ips; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		List<SkillData> skills;
		
		public List<SkillData> Skills
		{
			get { return skills; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		private const string pagesTableName = "Pages";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SkillChargeData skillChargeData;
		
		public SkillChargeData SkillChargeData
		{
			get { return skillChargeData; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
		
		/// <summary>
		/// Assigns a new dictionary rather than filling the old one. A sequence taken from Unlocked
		/// before a refresh captured the old dictionary's Values when the property was read, so it
		/// keeps listing the old rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTableRefreshed()
		{
			characters = this.Refresh<Dictionary<string, CharacterData>, CharacterData>();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Validate()
		{
		}
		
		internal const string poolNameSuffix = "_pool";
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		System.Action onRefreshed;
		
		public event System.Action OnRefreshed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterDataTable()
		{
		}
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Gives an empty sequence before the first refresh, so callers can enumerate without a
		/// null check. After that it is a live view of the current dictionary's values.
		/// </summary>
		public IEnumerable<CharacterData> Items => characters?.Values ?? Enumerable.Empty<CharacterData>();

		/// <summary>
		/// The character of that id; null when the table has none.
		/// </summary>
		public CharacterData this[string id] => id != null && characters != null && characters.TryGetValue(id, out var character) ? character : null;

		/// <summary>
		/// The key of the skill animation mapped to the token, the config row that names it.
		/// </summary>
		public string GetSkillMapAnimation(string token) => "SkillMapAnimation_" + token;
	}
}
