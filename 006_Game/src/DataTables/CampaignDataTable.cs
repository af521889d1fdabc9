using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
	[Component("DataTables/CampaignDataTable", true)]
	public class CampaignDataTable : CrmTableComponent, IFastAccess
	{
		public IReadOnlyList<LocationData> Locations
		{
			get { return this.locations; }
			private set { this.locations = value; }
		}

		public IReadOnlyDictionary<string, LocationData> LocationsByID
		{
			get { return this.locationsByID; }
			private set { this.locationsByID = value; }
		}

		public IReadOnlyDictionary<string, PoiData> POIs
		{
			get { return this.pois; }
			private set { this.pois = value; }
		}

		public IReadOnlyDictionary<string, POIAndCustomization> POIsByNarrativeID
		{
			get { return this.poisByNarrativeID; }
			private set { this.poisByNarrativeID = value; }
		}

		static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IReadOnlyList<LocationData> locations;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IReadOnlyDictionary<string, LocationData> locationsByID;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IReadOnlyDictionary<string, PoiData> pois;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IReadOnlyDictionary<string, POIAndCustomization> poisByNarrativeID;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Action onRefreshed;

		/// <summary>
		/// Rebuilds every index from the loaded rows and notifies listeners last. Locations must be
		/// assigned first because every later step reads it; if a later step throws, LocationsByID
		/// may already hold the new data while POIs and POIsByNarrativeID keep the previous load.
		/// </summary>
		protected override void OnTableRefreshed()
		{
			// We need to save a ref here to prevent the list from being garbage collected while we need it
			this.locations = this.Refresh<List<LocationData>, LocationData>().ToArray();
			// Sized to the row count so the dictionary does not grow while it fills.
			var index = new Dictionary<string, LocationData>(this.Locations.Count);

			foreach (var location in this.Locations)
			{
				// Validation only logs, so a location with errors is still indexed.
				this.ValidateLocation(location);

				// The indexer overwrites rather than throws, so a repeated location Id keeps the
				// last row. A null Id throws ArgumentNullException.
				using (Reporter.OpenBlock(nameof(CampaignDataTable), "OnTableRefreshed: Register Location {0}", location.Id))
					index[location.Id] = location;
			}

			this.LocationsByID = index;
			// Unlike LocationsByID, ToDictionary throws ArgumentException when one POI id appears
			// twice, even in two different locations. Repeats within a single location are only
			// logged by ValidateLocation before this line throws.
			this.POIs = this.Locations.SelectMany(l => l.Pois).ToDictionary(_ => _.POI);

			var result = new Dictionary<string, POIAndCustomization>();

			// Customizations with a null or empty narrative ID are left out of the index. Add
			// throws ArgumentException when two customizations share a narrative ID.
			void AddCustomization(string narrativeId, POIAndCustomization poiAndCustomization)
			{
				if (!string.IsNullOrEmpty(poiAndCustomization.NarrativeID))
					result.Add(narrativeId, poiAndCustomization);
			}

			foreach(var l in this.Locations)
			{
				foreach(var poi in l.Pois)
				{
					foreach(var c in poi.Customizations) AddCustomization(c.NarrativeID, c);
				}
			}

			this.POIsByNarrativeID = result;

			// Raised only after all four indexes are assigned, so handlers see one consistent
			// load.
			this.onRefreshed?.Invoke();
		}

		void Validate()
		{
			Ixtarex.Logs.Log.Debug(nameof(CampaignDataTable), "Locations: " + string.Join(", ", this.Locations.Select(l => l.Id)));
			Ixtarex.Logs.Log.Debug(nameof(CampaignDataTable), "LocationsByID: " + string.Join(", ", this.LocationsByID.Keys));
			Ixtarex.Logs.Log.Debug(nameof(CampaignDataTable), "POIs: " + string.Join(", ", this.POIs.Keys));

			Ixtarex.Logs.Log.Debug(nameof(CampaignDataTable), "POI types: " + string.Join(", ", this.POIs.Values.Select(p => p.POI + " " + p.Type)));
		}

		/// <summary>
		/// Logs the problems of one location under a block named by its Id. Nothing is logged when
		/// there are none.
		/// </summary>
		void ValidateLocation(LocationData location)
		{
			var errors = new List<string>();
			errors.Clear();
			// Each repeated POI id is listed once. For example, ids A, B, A, C, B give "POI is
			// duplicated: A,B".
			var poiDuplicates = location.Pois.Select(d => d.POI).GroupBy(v => v).Where(g => g.Count() > 1);
			if (poiDuplicates.Any())
				errors.Add("POI is duplicated: " + string.Join(",", poiDuplicates.Select(v => v.First())));

			try
			{
				this.ValidateUnlockTable(location);
			}
			catch 
			{ 
				// nothing
			}

			if (errors.Count > 0)
			{
				using (Reporter.OpenBlock(nameof(CampaignDataTable), "OnTableRefreshed: Validation Location {0}", location.Id))
				{
					foreach (var error in errors)
						Reporter.LogError(error);
				}
			}
		}

		/// <summary>
		/// The map is static, so only the first instance fills it. Its tokens must stay in step
		/// with the cases in SetFastValue.
		/// </summary>
		public CampaignDataTable()
		{
			if (CampaignDataTable.__FastAccessMap.Count == 0)
			{
				CampaignDataTable.__FastAccessMap[new FastTokenKey("Locations")] = 1;
				CampaignDataTable.__FastAccessMap[new FastTokenKey(nameof(LocationsByID))] = 2;
				CampaignDataTable.__FastAccessMap[new FastTokenKey(nameof(POIs))] = 3;
				CampaignDataTable.__FastAccessMap[new FastTokenKey(nameof(OnRefreshed))] = 4;
				CampaignDataTable.__FastAccessMap[new FastTokenKey(nameof(POIsByNarrativeID))] = 5;
			}
		}

		/// <summary>
		/// Only InterPOI entries are checked, and each must name a main character. Errors are
		/// logged under a block for their own POI id.
		/// </summary>
		void ValidateUnlockTable(LocationData location)
		{
			foreach (var poi in location.Pois)
			{
				var errors = new List<string>();
				if (poi.Type == PoiType.InterPOI)
				{
					if (string.IsNullOrEmpty(poi.MainCharacter))
						errors.Add("Missing Main Character");

					if (errors.Count > 0)
					{
						using (Reporter.OpenBlock(nameof(CampaignDataTable), "OnTableRefreshed: Validation Location POI {0}", poi.POI))
						{
							foreach (var error in errors)
								Reporter.LogError(error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Raised when the data table has been refreshed. This generally means the #Locations 
		/// list has changed.
		/// </summary>
		public event Action OnRefreshed
		{
			add { this.onRefreshed += value; }
			remove { this.onRefreshed -= value; }
		}

		/// <summary>
		/// Writes the backing fields directly and skips SetProperty. level is never read. A token
		/// with no case here, such as 4, changes nothing, and a value of the wrong type throws
		/// InvalidCastException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 1: this.locations = (IReadOnlyList<LocationData>)value; break;
				case 2: this.locationsByID = (IReadOnlyDictionary<string, LocationData>)value; break;
				case 3: this.pois = (IReadOnlyDictionary<string, PoiData>)value; break;
				case 5: this.poisByNarrativeID = (IReadOnlyDictionary<string, POIAndCustomization>)value; break;
			}
		}

		/// <summary>
		/// The map's adventure shown now, the adventures by name, and the area (location) of a
		/// chapter, counted from 1.
		/// </summary>
		public Adventure Adventure { get; } = new Adventure();
		public Dictionary<string, Adventure> Adventures { get; } = new Dictionary<string, Adventure>();
		public LocationData FindArea(int chapter) => Locations?.ElementAtOrDefault(chapter - 1);

		/// <summary>
		/// The level lines the campaign has loaded, by name. A line loaded here is an event's: it
		/// carries the name of the event's content pack, and holds no level yet: the other map's
		/// files that its base path and scripts node name are not read.
		/// </summary>
		private readonly Dictionary<string, Game.Levels.LevelLine> levelLines = new Dictionary<string, Game.Levels.LevelLine>();
		public bool ContainsLevelLine(string name) => levelLines.ContainsKey(name);
		public Game.Levels.LevelLine GetLevelLine(string name) => levelLines[name];
		public Game.Levels.LevelLine LoadLevelLine(string name, string basePath = null, string scriptsParentNodeName = null) =>
			levelLines[name] = new Game.Levels.LevelLine(Game.Levels.LevelType.Event, new LevelData[0], new Game.SaveData.PlayerSaveData(), IDownloadableContent.Prefix + name);
		public IEnumerable<Game.Levels.LevelLine> LevelLines => levelLines.Values;

		public class LocationData : GenericElement<string>
		{
			/// <summary>
			/// Identifier of this location
			/// </summary>
			public string Id { set; get; }

			/// <summary>
			/// The asset bundle and mesh to use for the "Map" mode representation of this location.
			/// </summary>
			public string MapMesh { set; private get; }

			/// <summary>
			/// Sound that will play when a location is unlocked
			/// </summary>
			public string AmbientSound { set; get; }

			/// <summary>
			/// Type of location
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			LocationType type;
			public LocationType Type { set { type = value; } get { return this.type; } }

			/// <summary>
			/// Pois contained in this location
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			IReadOnlyList<PoiData> pois;
			public IReadOnlyList<PoiData> Pois { set { pois = value; } get { return this.pois; } }

			/// <summary>
			/// The event this location belongs to; null for a location of the main campaign.
			/// </summary>
			public string EventID { set; get; }

			/// <summary>
			/// The area's adventure.
			/// </summary>
			public Adventure Adventure { get; } = new Adventure();

			/// <summary>
			/// The prefab of the location's scene.
			/// </summary>
			public AssetReference<GameObject> LocationAsset { set; get; }

			/// <summary>
			/// The areas of the location's model and background on the ground; null when absent.
			/// </summary>
			public AxisBox2? ModelArea { set; get; }
			public AxisBox2? BackgroundArea { set; get; }
			public bool? HasModelArea => ModelArea.HasValue ? true : null;
			public bool? HasBackgroundArea => BackgroundArea.HasValue ? true : null;

			/// <summary>
			/// The region assets of the location, found by id from a POI's region path.
			/// </summary>
			public IReadOnlyList<RegionData> Regions { set; get; } = new RegionData[0];

			/// <summary>
			/// The location that holds this one (an island for its locations); the location itself
			/// when none does.
			/// </summary>
			LocationData region;
			public LocationData Region { set { region = value; } get { return this.region ?? this; } }

			public IEnumerable<PoiData> GetPois() => Pois ?? new PoiData[0];

			/// <summary>
			/// The POI of that id here; null when the location has none.
			/// </summary>
			public PoiData GetPOI(string poi) => GetPois().FirstOrDefault(data => data.POI == poi);

			/// <summary>
			/// A POI of this location that no narrative still holds back.
			/// </summary>
			public bool IsUnlocked(PoiData poi) => GetPois().Contains(poi) && poi.LockedOrUnlockedInNarrative == null;

			/// <summary>
			/// The segments of the location's photo wall, in their order.
			/// </summary>
			public List<PhotoWallLocationData> PhotoWallsData { set; get; } = new List<PhotoWallLocationData>();
		}

		public class PoiData
		{
			/// <summary>
			/// ID of the POI
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string poi;
			/// <summary>
			/// This id is the key in POIs and is also passed unchanged to LocId.FromString for
			/// NameLocId.
			/// </summary>
			public string POI { set { poi = value; } get { return this.poi; } }

			/// <summary>
			/// Type of the POI
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			PoiType type;
			public PoiType Type { set { type = value; } get { return this.type; } }

			/// <summary>
			/// IDs of POIs that need to be completed before this POI is unlocked
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			List<string> unlockBy;
			public List<string> UnlockBy { set { unlockBy = value; } private get { return this.unlockBy; } }

			/// <summary>
			/// Main character in the POI (for display at the location selection screen)
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string mainCharacter;
			public string MainCharacter { set { mainCharacter = value; } get { return this.mainCharacter; } }

			/// <summary>
			/// Narrative ID executed when entering this POI. Can only be empty when the POI has customizations
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string narrative;
			public string Narrative { set { narrative = value; } get { return this.narrative; } }

			/// <summary>
			/// Identifier of the first customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customization1;
			public string Customization1 { set { customization1 = value; } private get { return this.customization1; } }

			/// <summary>
			/// Gold Price of the first customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customizationPrice1;
			public string CustomizationPrice1 { set { customizationPrice1 = value; } private get { return this.customizationPrice1; } }

			/// <summary>
			/// Narrative played upon selecting the first poi customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customizationNarrative1;
			public string CustomizationNarrative1 { set { customizationNarrative1 = value; } private get { return this.customizationNarrative1; } }

			/// <summary>
			/// Identifier of the second customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customization2;
			public string Customization2 { set { customization2 = value; } private get { return this.customization2; } }

			/// <summary>
			/// Gold Price of the second customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customizationPrice2;
			public string CustomizationPrice2 { set { customizationPrice2 = value; } private get { return this.customizationPrice2; } }

			/// <summary>
			/// Narrative played upon selecting the second poi customization
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string customizationNarrative2;
			public string CustomizationNarrative2 { set { customizationNarrative2 = value; } private get { return this.customizationNarrative2; } }

			/// <summary>
			/// Photo price tier
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string photoPriceTier;
			public string PhotoPriceTier { set { photoPriceTier = value; } private get { return this.photoPriceTier; } }

			/// <summary>
			/// Main character and customization character combined into an array
			/// </summary>
			public string[] CustomizationCharacters => new[] { this.mainCharacter, this.customization1, this.customization2 };
			/// <summary>
			/// Gold price and customization 1 and 2 gold prices combined into an array (the main one has no price)
			/// </summary>
			public string[] CustomizationPrices => new[] { null, this.customizationPrice1, this.customizationPrice2 };
			/// <summary>
			/// Narrative ID and customizations narratives combined into an array
			/// </summary>
			public string[] CustomizationNarratives => new[] { this.narrative, this.customizationNarrative1, this.customizationNarrative2 };
			/// <summary>
			/// Source of POIsByNarrativeID, where entries with an empty NarrativeId are skipped.
			/// </summary>
			public POIAndCustomization[] Customizations => Enumerable.Range(0, this.CustomizationNarratives.Length).Select(index => new POIAndCustomization(this, index)).ToArray();
			public LocId NameLocId { get { return LocId.FromString(this.POI); } }

			/// <summary>
			/// The narrative that locks or unlocks this POI; null when no narrative does.
			/// </summary>
			public string LockedOrUnlockedInNarrative { set; get; }

			/// <summary>
			/// The event the POI is held for; null when it is not an event POI.
			/// </summary>
			public string RequiredEventType { set; get; }

			/// <summary>
			/// The customization level shown when the POI is unlocked.
			/// </summary>
			public int CustomizationType { set; get; }

			/// <summary>
			/// The characters that may live at the POI, by name; null or empty when none.
			/// </summary>
			public string Characters { set; get; }

			public string PoiName => this.POI;

			/// <summary>
			/// The narrative that plays when the POI is unlocked; null when none does.
			/// </summary>
			public string UnlockNarration { set; get; }

			/// <summary>
			/// Whether other is data of the same POI.
			/// </summary>
			public bool IsType(PoiData other) => other != null && other.POI == this.POI;
		}

		public class RegionData
		{
			public string RegionId { set; get; }
			public string RegionAsset { set; get; }
		}

		public enum LocationType
		{
			Island = 0,
			TLE = 1,
		}

		public enum PoiType
		{
			Building = 0,
			Transport = 1,
			InterPOI = 2,
			TLEPOI = 3,
		}

		/// <summary>
		/// The location the campaign map shows now; null while no map shows one.
		/// </summary>
		public LocationData ActiveLocation => Game.Components.Find.First<Game.Components.CampaignMap.Map>()?.CurrentLocation?.LocationData;
	}
}
