/*
 * Holds tuning values as one component: flyers, tile swoop collection, map and album colors,
 * character silhouettes, hint timing, board timing, tile generation and migration rewards. Nearly
 * every value sits in a private field behind a set-only property, so values can be assigned from
 * outside. Only MaxNeighbourDistance, MinimumTimeForSelectionRefresh,
 * NumberOfTriesConsiderNewPlayer and the two string properties can be read back through
 * properties. Other code reaches the instance through the static data accessor, which returns the
 * first GameSettings that Find.First locates.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Game.Scripts;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.TileActions.TileSwoop.Settings;

namespace Game.Components
{
	[Component("Components/GameSettings", false)]
	public class GameSettings : Component, IFastAccess
	{
		#region Fields

		/// <summary>
		/// DebuggerBrowsable with Never hides each backing field from debugger variable windows and
		/// leaves the property as the visible entry; the same pattern repeats for every field
		/// below.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mTileFlySpeed;
		/// <summary>
		/// Category groups this property under a heading in property-grid editors that read
		/// System.ComponentModel attributes, and Description supplies its help text.
		/// </summary>
		[Category("Flyer parameters")]
		[Description("General flyer speed, except for tile swoop tile collection. The speed is in the UI space, so just try out random, relatively big numbers.")]
		public float TileFlySpeed { set => mTileFlySpeed = value; }

		/// <summary>
		/// Starts null, so code that reads the backing field must cope with no tile swoop settings
		/// being assigned.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		MainSettings mTileSwoopCollectingSettings = null;
		/// <summary>
		/// Tile consumption parameters
		/// </summary>
		[Category("Tile Swoop parameters")]
		public MainSettings TileSwoopCollectingSettings { set => mTileSwoopCollectingSettings = value; }

		/// <summary>
		/// Null until assigned, so both a null and an empty list leave no curve to choose from.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		List<Curve> mFlyerPathCurves = null;
		[Description("Flyer path offset curves, which can be applied to flyer paths to make them less uniform. The applied curve will be randomly selected from this list.")]
		public List<Curve> FlyerPathCurves { set => mFlyerPathCurves = value; }

		/// <summary>
		/// Locked buildings on the map, faded characters on the map, and locked characters in the
		/// album and in the photo wall each get their own color field. Changing one leaves the
		/// others as they are.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mLockedBuildingColorOnMap;		
		public Color LockedBuildingColorOnMap { set => mLockedBuildingColorOnMap = value; }

		/// <summary>
		/// Stored as a plain float with no clamping, so any assigned value, even above 1 or below
		/// 0, is kept as given.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mCharacterSelectorLockedFadeRatio;
		public float CharacterSelectorLockedFadeRatio { set => mCharacterSelectorLockedFadeRatio = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mCharacterFadeColorOnMap;		
		public Color CharacterFadeColorOnMap { set => mCharacterFadeColorOnMap = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mLockedCharacterColorInAlbum;		
		public Color LockedCharacterColorInAlbum { set => mLockedCharacterColorInAlbum = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mLockedCharacterColorInPhotoWall;		
		public Color LockedCharacterColorInPhotoWall { set => mLockedCharacterColorInPhotoWall = value; }

		/// <summary>
		/// The plain and the POI silhouettes each have three separate fields of the same shape:
		/// color, blur amount and outline width.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mSelectedCharacterSilhuetteColor;
		[Description("Color of the silhuette used on the actaully selected character.")]
		public Color SelectedCharacterSilhuetteColor { set => mSelectedCharacterSilhuetteColor = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mSelectedCharacterSilhuetteBlurAmount;		
		public float SelectedCharacterSilhuetteBlurAmount { set => mSelectedCharacterSilhuetteBlurAmount = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mSelectedCharacterSilhuetteOutlineWidth;
		public float SelectedCharacterSilhuetteOutlineWidth { set => mSelectedCharacterSilhuetteOutlineWidth = value; }

		/// <summary>
		/// Shares its description text with SelectedCharacterSilhuetteColor but is a separate
		/// value, so each of the two must be set on its own.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Color mPOISelectedCharacterSilhuetteColor;
		[Description("Color of the silhuette used on the actaully selected character.")]
		public Color POISelectedCharacterSilhuetteColor { set => mPOISelectedCharacterSilhuetteColor = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mPOISelectedCharacterSilhuetteBlurAmount;		
		public float POISelectedCharacterSilhuetteBlurAmount { set => mPOISelectedCharacterSilhuetteBlurAmount = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mPOISelectedCharacterSilhuetteOutlineWidth;
		public float POISelectedCharacterSilhuetteOutlineWidth { set => mPOISelectedCharacterSilhuetteOutlineWidth = value; }		

		/// <summary>
		/// The delays and periods use the engine's Time type, while MinimumTimeForSelectionRefresh
		/// is a plain float.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mTileCollectionDelay;
		[Description("The time between tile collection. Except for swoop collection. Only used on tile clusters. Powerups are using a differend, unique number.")]
		public Time TileCollectionDelay { set => mTileCollectionDelay = value; }

		/// <summary>
		/// One of the few values with a public getter, so other code can read it as
		/// data.MaxNeighbourDistance.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mMaxNeighbourDistance;
		[Description("The maximum distance between two neighbours")]
		public float MaxNeighbourDistance { get => mMaxNeighbourDistance; set => mMaxNeighbourDistance = value; }

		/// <summary>
		/// Ints default to 0 and the setter stores any value unchecked, negative ones included.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mFailSafeMinimumTilesToPop;
		[Description("Don't trigger the failsafe, it there are less tiles than this.")]
		public int FailSafeMinimumTilesToPop { set => mFailSafeMinimumTilesToPop = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mCharacterCelebrationClusterSizeLimit;
		[Description("Only trigger the celebration animation with the celebration text, if the collected cluster's size reaches this limit.")]
		public int CharacterCelebrationClusterSizeLimit { set => mCharacterCelebrationClusterSizeLimit = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mBoardUnlockDelayAfterCollection;
		[Description("After all the tile collections are done, wait before unfreezing the board.")]
		public Time BoardUnlockDelayAfterCollection { set => mBoardUnlockDelayAfterCollection = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mBallCounterDelay;		
		public Time BallCounterDelay { set => mBallCounterDelay = value; }

		/// <summary>
		/// Readable as well as writable, so callers can compare elapsed time against it directly.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		float mMinimumTimeForSelectionRefresh;
		[Description("The shortest time between two refreshes of the tap selection.")]
		public float MinimumTimeForSelectionRefresh { get => mMinimumTimeForSelectionRefresh; set => mMinimumTimeForSelectionRefresh = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mTimeToShowPowerupHint;
		[Description("The time when the game will show powerup hints.")]
		public Time TimeToShowPowerupHint { set => mTimeToShowPowerupHint = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mTimeBeforeHelp;
		[Description("The time when the game will show hints, after the last successful tap.")]
		public Time TimeBeforeHelp { set => mTimeBeforeHelp = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mHelperStayPeriod;
		[Description("How long should the hint be shown.")]
		public Time HelperStayPeriod { set => mHelperStayPeriod = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mHelperRepeatInterval;
		[Description("Repeat interval of showing the hint.")]
		public Time HelperRepeatInterval { set => mHelperRepeatInterval = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mMinimumTimeBetweenHintBubbles;
		[Description("The minimal time before the character will display a hint bubble after the previous one.")]
		public Time MinimumTimeBetweenHintBubbles { set => mMinimumTimeBetweenHintBubbles = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mTimeToUnlockInputOnStart;
		[Description("Input unlocked on level start until stage level transition finished and this time elapsed")]
		public Time TimeToUnlockInputOnStart { set => mTimeToUnlockInputOnStart = value; }	
		
		/// <summary>
		/// Nothing here keeps the minimum below the maximum; the two idle times are set
		/// independently.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mCharacterAnimatorMinIdleTime;
		[Description("Minimum time the character spent in Idle state")]
		public Time CharacterAnimatorMinIdleTime { set => mCharacterAnimatorMinIdleTime = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Time mCharacterAnimatorMaxIdleTime;
		[Description("Maximum time the character spent in Idle state")]
		public Time CharacterAnimatorMaxIdleTime { set => mCharacterAnimatorMaxIdleTime = value; }

		/// <summary>
		/// Null until assigned; the step numbers are kept as given, including their order and any
		/// duplicates.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		List<int> mMoveReminder;
		[Description("Show MoveReminder on steps.")]
		public List<int> MoveReminder { set => mMoveReminder = value; }
		
		/// <summary>
		/// The backing field is spelled mTileGenetaroRandomSeed while the property is
		/// TileGeneratorRandomSeed, so search for both names when tracing uses. By the description,
		/// 0 is not below 0 and still counts as a fixed seed.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mTileGenetaroRandomSeed;
		[Description("Seed for Tile generation. If the value is less than 0, then a time-dependent seed value will be used")]
		public int TileGeneratorRandomSeed { set => mTileGenetaroRandomSeed = value; }

		/// <summary>
		/// Readable, so callers can compare a player's tries against it; by the description, with
		/// 3, tries 0 through 3 still count as new.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		int mNumberOfTriesConsiderNewPlayer;
		[Description("A player still counts as new on a main level while its tries are at most this number.")]
		public int NumberOfTriesConsiderNewPlayer { get => mNumberOfTriesConsiderNewPlayer; set => mNumberOfTriesConsiderNewPlayer = value; }

		/// <summary>
		/// The game settings of the running world; null when it has none.
		/// </summary>
		public static GameSettings data => Find.First<GameSettings>();

		/// <summary>
		/// Unlike the fields above, these two are auto-properties with public getters and setters,
		/// and they stay null until assigned.
		/// </summary>
		[Description("The Iris asset that lists the migration rewards.")]
		public string IrisMigrationRewardsList { get; set; }

		[Description("The users that get migration rewards.")]
		public string RewardsUsers { get; set; }

		#endregion
	}
}
