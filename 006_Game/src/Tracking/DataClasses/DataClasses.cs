/*
 * Plain argument holders that the tracking code fills and passes on, one class per kind of tracked
 * report. Each class keeps its data in public fields, most with initializers. Most ints start at
 * Constants.UnknownTrackingValue, most strings at a marker text and enum fields at a fixed member,
 * and the caller overwrites only what it knows. None of the classes has behaviour beyond this.
 * Only CurrencySpentArgs demands values at construction, and only LevelFinishedArgs states how
 * Json.NET serializes it.
 */
using System.Runtime.CompilerServices;
using Game.Components;
using Newtonsoft.Json;
using Game.DataTables;

namespace Game.Tracking.DataClasses
{
	/// <summary>
	/// Arguments for one character quest report. The int fields (level, quest number, tries and
	/// progress) start at UnknownTrackingValue. Character, quest type and status start at the
	/// members shown, so a report sent without setting them carries those members.
	/// </summary>
	public class CharacterQuestArgs
	{
		public int level_id = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;
		public int quest_number = Constants.UnknownTrackingValue;
		public GameTrackingComponent.QuestType quest_type = GameTrackingComponent.QuestType.Mr_Clean;
		public GameTrackingComponent.QuestStatus quest_status = GameTrackingComponent.QuestStatus.Started;
		public int number_of_tries = Constants.UnknownTrackingValue;
		public int progress_amount = Constants.UnknownTrackingValue;
	}

	/// <summary>
	/// Arguments for a currency or item income report. The item_amount and item_name fields with
	/// the same suffix form one slot, six slots in all. A slot the caller leaves alone keeps
	/// UnknownTrackingValue and Flame_Wings, so slot 3 of a two-item reward reads an unknown amount
	/// and that member.
	/// </summary>
	public class CurrencyItemIncomeArgs
	{
		public GameTrackingComponent.IncomeCriteria income_criteria = GameTrackingComponent.IncomeCriteria.Content_Item_Obt;
		public GameTrackingComponent.IncomeSource income_source = GameTrackingComponent.IncomeSource.Level_Win;
		public int income_step = Constants.UnknownTrackingValue;
		public int item_amount01 = Constants.UnknownTrackingValue;
		public int item_amount02 = Constants.UnknownTrackingValue;
		public int item_amount03 = Constants.UnknownTrackingValue;
		public int item_amount04 = Constants.UnknownTrackingValue;
		public int item_amount05 = Constants.UnknownTrackingValue;
		public int item_amount06 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName item_name01 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_name02 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_name03 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_name04 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_name05 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_name06 = GameTrackingComponent.ItemName.Flame_Wings;
		public int progress_index = Constants.UnknownTrackingValue;
		/// <summary>
		/// A text default, so the transaction field reads "UNKNOWN" rather than null until an id is
		/// set.
		/// </summary>
		public string transaction_id = "UNKNOWN";
		public int gold_earned = Constants.UnknownTrackingValue;
		public int lives_earned = Constants.UnknownTrackingValue;
		public int action_points_earned = Constants.UnknownTrackingValue;
		public int purchased_hard_currency_earned = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName compensated_character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;
		/// <summary>
		/// These five fields have no initializer, so unlike the fields above they start at the type
		/// defaults: 0 for both longs, null for RewardName, and the default of ObtainingOrigin and
		/// GameTracking.Life.
		/// </summary>
		public long CurrencyAmountObtained;
		public long CurrencyAmountBalance;
		public ObtainingOrigin ObtainingOrigin;
		public GameTracking.Life CurrencyType;
		public string RewardName;
	}

	/// <summary>
	/// Arguments for a currency spend report. Besides the defaulted fields, it takes the currency
	/// and the amount paid through its constructor and exposes them as read-only properties.
	/// </summary>
	public class CurrencySpentArgs
	{
		public GameTrackingComponent.ItemName item_name = GameTrackingComponent.ItemName.Flame_Wings;
		public int item_number = Constants.UnknownTrackingValue;
		public int level_id = Constants.UnknownTrackingValue;
		public int oor_hard_currency = Constants.UnknownTrackingValue;
		public int price = Constants.UnknownTrackingValue;
		public GameTrackingComponent.Screen purchase_location = GameTrackingComponent.Screen.Unknown;
		public GameTrackingComponent.SpendAction spend_action = GameTrackingComponent.SpendAction.Wheel;
		public int progress_index = Constants.UnknownTrackingValue;
		public string narrative_id = "UNKNOWN";
		public int free_currency_paid = Constants.UnknownTrackingValue;
		public int purchased_currency_paid = Constants.UnknownTrackingValue;
		public int level_version = Constants.UnknownTrackingValue;
		/// <summary>
		/// No initializers here: the two long amounts start at 0, not at UnknownTrackingValue, so
		/// an unset amount reads 0.
		/// </summary>
		public long CurrencyAmountSpent;
		public long CurrencyAmountBalance;
		public ConsumingOrigin ConsumingOrigin;
		public GameTracking.Life CurrencyType;

		/// <summary>
		/// The only constructor, so there is no parameterless form and each instance is created
		/// with its currency and paid amount. For example, new CurrencySpentArgs(currency, 50)
		/// gives currency_paid 50.
		/// </summary>
		public CurrencySpentArgs(CurrencyType currency, int currency_paid)
		{
			this.currency = currency;
			this.currency_paid = currency_paid;
		}

		/// <summary>
		/// Private setters written only by the constructor, so these two values stay as
		/// constructed.
		/// </summary>
		public CurrencyType currency { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public int currency_paid { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
	}

	/// <summary>
	/// Arguments for an in-app purchase refund report. The content and transaction strings default
	/// to "IAP_UNKNOWN" and the currency code to "UNKNOWN". The five item_amount and item_refunded
	/// fields pair up by suffix.
	/// </summary>
	public class IAPRefundArgs
	{
		public string currency_code = "UNKNOWN";
		public string content_id = "IAP_UNKNOWN";
		public int hard_currency_refunded = Constants.UnknownTrackingValue;
		public int item_amount01 = Constants.UnknownTrackingValue;
		public int item_amount02 = Constants.UnknownTrackingValue;
		public int item_amount03 = Constants.UnknownTrackingValue;
		public int item_amount04 = Constants.UnknownTrackingValue;
		public int item_amount05 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName item_refunded01 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_refunded02 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_refunded03 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName item_refunded04 = GameTrackingComponent.ItemName.Flame_Wings;
		/// <summary>
		/// The fifth refunded item starts at NONE while the first four start at Flame_Wings, so a
		/// report that fills four items shows NONE in the fifth.
		/// </summary>
		public GameTrackingComponent.ItemName item_refunded05 = GameTrackingComponent.ItemName.NONE;
		/// <summary>
		/// A float field: the int constant converts to float on assignment, and the field can then
		/// hold a fractional price.
		/// </summary>
		public float price_paid = Constants.UnknownTrackingValue;
		public int soft_currency1_refunded = Constants.UnknownTrackingValue;
		public int soft_currency2_refunded = Constants.UnknownTrackingValue;
		public int soft_currency3_refunded = Constants.UnknownTrackingValue;
		public string transaction_id = "IAP_UNKNOWN";
		public int gold_earned = Constants.UnknownTrackingValue;
		public int lives_earned = Constants.UnknownTrackingValue;
		public int action_points_earned = Constants.UnknownTrackingValue;
	}

	/// <summary>
	/// Arguments for a customization report, holding the character and the poi_id at their fixed
	/// starting members.
	/// </summary>
	public class CustomizationArgs
	{
		public GameTrackingComponent.ItemName character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;
		public GameTrackingComponent.PoiId poi_id = GameTrackingComponent.PoiId.BtnInGameShop;
	}

	/// <summary>
	/// Arguments for an inventory snapshot. The trigger starts at Game_load and the language at
	/// English, and every count and balance starts at UnknownTrackingValue until set.
	/// </summary>
	public class InventoryStatusArgs
	{
		public GameTrackingComponent.InventoryTrigger inventory_trigger = GameTrackingComponent.InventoryTrigger.Game_load;
		public int items_owned_amount = Constants.UnknownTrackingValue;
		public int progress_index = Constants.UnknownTrackingValue;
		public int quests_completed_amount = Constants.UnknownTrackingValue;
		public int character_amount = Constants.UnknownTrackingValue;
		public GameTrackingComponent.GameLanguage game_language = GameTrackingComponent.GameLanguage.English;
		public int booster_rocket_amount = Constants.UnknownTrackingValue;
		public int booster_bomb_amount = Constants.UnknownTrackingValue;
		public int booster_discoball_amount = Constants.UnknownTrackingValue;
		public int booster_hammer_amount = Constants.UnknownTrackingValue;
		public int booster_skillcharger_amount = Constants.UnknownTrackingValue;
		public int booster_rearrange_amount = Constants.UnknownTrackingValue;
		public int booster_rowclearer_amount = Constants.UnknownTrackingValue;
		public int booster_columnclearer_amount = Constants.UnknownTrackingValue;
		public int photo_amount = Constants.UnknownTrackingValue;
		public int gold_balance = Constants.UnknownTrackingValue;
		public int lives_balance = Constants.UnknownTrackingValue;
		public int action_point_balance = Constants.UnknownTrackingValue;
		public int purchased_hard_currency_balance = Constants.UnknownTrackingValue;
	}

	/// <summary>
	/// Json.NET serializes this class by its fields, public and private, rather than by properties.
	/// Since it has only public fields, each field below is written under its own name.
	/// </summary>
	[JsonObject(MemberSerialization.Fields)]
	public class LevelFinishedArgs
	{
		public GameTrackingComponent.ItemName character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;
		public int columnclearer_use_count = Constants.UnknownTrackingValue;
		public int extra_moves_count = Constants.UnknownTrackingValue;
		public int hammer_use_count = Constants.UnknownTrackingValue;
		public int level_id = Constants.UnknownTrackingValue;
		public int level_version = Constants.UnknownTrackingValue;
		public int moves_left = Constants.UnknownTrackingValue;
		public int moves_start = Constants.UnknownTrackingValue;
		public int moves_with_skill_charged = Constants.UnknownTrackingValue;
		public int objective_progress_1 = Constants.UnknownTrackingValue;
		public int objective_progress_2 = Constants.UnknownTrackingValue;
		public int objective_progress_3 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ObjectiveStatus objective_status_1 = GameTrackingComponent.ObjectiveStatus.CullCandy;
		public GameTrackingComponent.ObjectiveStatus objective_status_2 = GameTrackingComponent.ObjectiveStatus.CullCandy;
		public GameTrackingComponent.ObjectiveStatus objective_status_3 = GameTrackingComponent.ObjectiveStatus.CullCandy;
		public int post_progress_level = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName pre_level_booster01 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName pre_level_booster02 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName pre_level_booster03 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName pre_level_booster04 = GameTrackingComponent.ItemName.Flame_Wings;
		public int progress_index = Constants.UnknownTrackingValue;
		public int rearrange_use_count = Constants.UnknownTrackingValue;
		public GameTrackingComponent.Result result = GameTrackingComponent.Result.Failed;
		public int rowclearer_use_count = Constants.UnknownTrackingValue;
		public int time_spent = Constants.UnknownTrackingValue;
		public int skill_use_count = Constants.UnknownTrackingValue;
		public int skill_charge_count = Constants.UnknownTrackingValue;
		public int token_collected_amount = Constants.UnknownTrackingValue;
		public int token_spawn_amount = Constants.UnknownTrackingValue;
		public int win_streak_level = Constants.UnknownTrackingValue;
		public GameTrackingComponent.WinStreakEventType win_streak_event_type = GameTrackingComponent.WinStreakEventType.End;
		/// <summary>
		/// The only bool, starting true; a report carries false only if the caller sets it.
		/// </summary>
		public bool isValid = true;
	}

    /// <summary>
    /// Arguments for a narrative progress report. Only action_prompt_count is numeric and starts at
    /// UnknownTrackingValue; the other four fields start at fixed enum members.
    /// </summary>
    public class NarrativeProgressArgs
    {
		public int action_prompt_count = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;
		public GameTrackingComponent.Narrative narrative = GameTrackingComponent.Narrative.PoiCityPark;
		public GameTrackingComponent.PhotoStatus photo_status = GameTrackingComponent.PhotoStatus.Before_blurring;
		public GameTrackingComponent.PoiId poi_id = GameTrackingComponent.PoiId.BtnInGameShop;
	}

    /// <summary>
    /// Arguments for a power-up report. It has one generated and one triggered counter per power-up
    /// and one triggered counter per combo pair, all at UnknownTrackingValue until set.
    /// </summary>
    public class PowerUpEventArgs
    {
		public int bomb_bomb_combo_triggered = Constants.UnknownTrackingValue;
		public int bomb_discoball_combo_triggered = Constants.UnknownTrackingValue;
		public int bomb_generated = Constants.UnknownTrackingValue;
		public int bomb_triggered = Constants.UnknownTrackingValue;
		public int discoball_discoball_combo_triggered = Constants.UnknownTrackingValue;
		public int discoball_generated = Constants.UnknownTrackingValue;
		public int discoball_triggered = Constants.UnknownTrackingValue;
		public int horizontal_rocket_generated = Constants.UnknownTrackingValue;
		public int horizontal_rocket_triggered = Constants.UnknownTrackingValue;
		/// <summary>
		/// Level id and version start at 0 here, not at UnknownTrackingValue as in the other
		/// argument classes, so an unset level reads 0.
		/// </summary>
		public int level_id = 0;
		public int level_version = 0;
		public int progress_index = Constants.UnknownTrackingValue;
		public int rocket_bomb_combo_triggered = Constants.UnknownTrackingValue;
		public int rocket_discoball_combo_triggered = Constants.UnknownTrackingValue;
		public int rocket_rocket_combo_triggered = Constants.UnknownTrackingValue;
		public int vertical_rocket_generated = Constants.UnknownTrackingValue;
		public int vertical_rocket_triggered = Constants.UnknownTrackingValue;
	}

	/// <summary>
	/// Arguments for a time-limited event level report. It repeats much of LevelFinishedArgs but
	/// has three pre-level boosters instead of four, moves_end instead of moves_left, and the
	/// event's id and version.
	/// </summary>
	public class TimeLimitedEventsPlayedArgs
	{
		public GameTrackingComponent.ItemName character = GameTrackingComponent.ItemName.Ascended_Ice_Rocket;

		/// <summary>
		/// Actionpoints earned in the Run before Asking certain resources from the player
		/// (e.g lives if not already gained by WinStreaks, or if out of the current available lives, or invite etc.)  
		/// </summary>
		public int action_points_earned = Constants.UnknownTrackingValue;

		/// <summary>
		/// Lives earned in the Run before Asking certain resources from the player
		/// (e.g lives if not already gained by WinStreaks, or if out of the current available lives, or invite etc.)
		/// </summary>
		public int lives_earned = Constants.UnknownTrackingValue;

		/// <summary>
		/// Amount of Gold obtained in this run 
		/// (including: treasure map level, golden candies or on the target level; rewards for completing the targets.) 
		/// </summary> 
		public int gold_earned = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ItemName pre_level_booster01 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName pre_level_booster02 = GameTrackingComponent.ItemName.Flame_Wings;
		public GameTrackingComponent.ItemName pre_level_booster03 = GameTrackingComponent.ItemName.Flame_Wings;
		public int progress_index = Constants.UnknownTrackingValue;
		public GameTrackingComponent.Result result = GameTrackingComponent.Result.Failed;

		/// <summary>
		/// Time spent in this level. This should be the total time spent in the level until it is either won or lost.
		/// (Measured from the moment after the header window appears and ending when the results window appears.)
		/// </summary>
		public int time_spent = Constants.UnknownTrackingValue;
		/// <summary>
		/// No initializer, so the event id is null until set, while its version starts at
		/// UnknownTrackingValue.
		/// </summary>
		public string tle_event_id;
		public int tle_event_id_version = Constants.UnknownTrackingValue;
		public int level_id = Constants.UnknownTrackingValue;
		public int hammer_use_count = Constants.UnknownTrackingValue;
		public int extra_moves_count = Constants.UnknownTrackingValue;
		public int moves_start = Constants.UnknownTrackingValue;
		public int moves_end = Constants.UnknownTrackingValue;
		public int objective_progress_1 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ObjectiveStatus objective_status_1 = GameTrackingComponent.ObjectiveStatus.CullCandy;
		public int objective_progress_2 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ObjectiveStatus objective_status_2 = GameTrackingComponent.ObjectiveStatus.CullCandy;
		public int objective_progress_3 = Constants.UnknownTrackingValue;
		public GameTrackingComponent.ObjectiveStatus objective_status_3 = GameTrackingComponent.ObjectiveStatus.CullCandy;
	}

    /// <summary>
    /// Arguments for a tutorial report, with the action starting at IntroCompleted and the progress
    /// at pre0.
    /// </summary>
    public class TutorialInteractionArgs
    {
		public GameTrackingComponent.TutorialAction tutorialAction = GameTrackingComponent.TutorialAction.IntroCompleted;
		public GameTrackingComponent.TutorialProgress tutorialProgress = GameTrackingComponent.TutorialProgress.pre0;
	}
}
