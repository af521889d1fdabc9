/*
 * Tracks the one character in play and its inventory, and keeps save data through its base class.
 * On start it caches the character table and listens for characters landing on the top scene. When
 * a character lands and a forced character is set, it is initialised at once. Otherwise the next
 * level start asks the factory for the selected character's object, lands it and initialises it.
 * Initialising wraps the object's character skill in a Character, tells the listeners, and hooks
 * the object's inventory so that usable items are used as they arrive, until the level closes.
 * Static debug switches hold the filter mode that the selector reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.SaveData;
using Game.Items;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game.Characters
{
  [Component("Components/CharacterManager", false)]
  public class CharacterManager : PermanentComponent<CharacterManagerSaveData>, IFastAccess
  {
    /// <summary>
    /// Shared by every instance. It starts at RESET, which EnableCharacterFilter treats the same as
    /// ENABLE.
    /// </summary>
    public static CharacterFilter charFilter = CharacterFilter.RESET;

    private Character _character;
    private Action<Character> _onCharacterLoaded;
    private int lastSkillChargeLevel = 0;
    private Inventory inventory;

    // game data
    private CharacterDataTable characterDataTable;

    public event Action<Character> OnCharacterLoaded
    {
      // A handler already in the invocation list is skipped, so subscribing the same delegate
      // twice still calls it only once per load.
      add { if (_onCharacterLoaded == null || !_onCharacterLoaded.GetInvocationList().Contains(value)) _onCharacterLoaded += value; }
      // Removes a handler only when it is present, so removing an unknown handler leaves the list
      // as it is.
      remove { if (_onCharacterLoaded != null && _onCharacterLoaded.GetInvocationList().Contains(value)) _onCharacterLoaded -= value; }
    }

    [Debug("Debug")]
    public static void CharacterFilterEnable()
    {
      charFilter = CharacterFilter.ENABLE;
    }

    [Debug("Debug")]
    public static void CharacterFilterDisable()
    {
      charFilter = CharacterFilter.DISABLE;
    }

    [Debug("Debug")]
    public static void CharacterFilterReset()
    {
      charFilter = CharacterFilter.RESET;
    }
    
    public static bool EnableCharacterFilter
    {
      // Only DISABLE turns the filter off; RESET counts as enabled.
      get { return charFilter == CharacterFilter.ENABLE || charFilter == CharacterFilter.RESET; }
    }
    
    [Debug("Debug")]
    public static bool AlwaysEnableCharacterSelector { get; set; }

    [TemplateIgnore(true)]
    public CharacterData SelectedCharacter { private get; set; }
    public Character Character { get { return _character; } private set { _character = value; } }
    public CharacterData ForcedCharacter { get; set; }

    /// <summary>
    /// The characters in play: the current character, or none.
    /// </summary>
    public IEnumerable<Character> CharacterList
    {
      get { return Character == null ? Enumerable.Empty<Character>() : new[] { Character }; }
    }

    /// <summary>
    /// True when the character in play is of the given type.
    /// </summary>
    public bool IsCharacterOnMap(CharacterType characterType)
    {
      return Character?.Data != null && Character.Data.CharacterType == characterType;
    }

    private CharacterData CurrentCharacter
    {
      get
      {
        // A forced character wins over the selected one; the result is null when neither is set.
        if (ForcedCharacter != null) return ForcedCharacter;
        if (SelectedCharacter != null) return SelectedCharacter;
        return null;
      }
    }

    public static List<CharacterData> UnlockedCharacters
    {
      get
      {
        // Builds a new list on each read. It holds all unlocked exclusive characters, then
        // whatever MaxWithRandomizedDraw picks by StarRank with a count of 1 from each of the
        // attacker, jumper and gliding non-exclusive groups, in that order.
        List<CharacterData> list = new List<CharacterData>();
        
        list.AddRange(GameState.Instance.GameDataTable.GetTable<CharacterDataTable>().UnlockedExclusiveCharacters);

        list.AddRange(GameState.Instance.GameDataTable.GetTable<CharacterDataTable>().UnlockedNonExclusiveAttackerCharacters.MaxWithRandomizedDraw(c => c.StarRank, 1));
        list.AddRange(GameState.Instance.GameDataTable.GetTable<CharacterDataTable>().UnlockedNonExclusiveJumperCharacters.MaxWithRandomizedDraw(c => c.StarRank, 1));
        list.AddRange(GameState.Instance.GameDataTable.GetTable<CharacterDataTable>().UnlockedNonExclusiveGlidingCharacters.MaxWithRandomizedDraw(c => c.StarRank, 1));
        return list;
      }
    }

    #region life cycle
    public override void OnStart()
    {
      base.OnStart();

      characterDataTable = GameState.Instance.GameDataTable.GetTable<CharacterDataTable>();

      // Paired with the unsubscription in OnStop, so a stopped manager no longer reacts to
      // landings.
      CharacterLanding.OnCharacterLandedOnTopScene += CharacterLandedOnTopScene;
    }

    public override void OnStop()
    {
        CharacterLanding.OnCharacterLandedOnTopScene -= CharacterLandedOnTopScene;
  }

  private void ItemAdded(IInventoryItem item)
    {
      // Acts only while this inventory is the game's active one. A consumable is used only with
      // uses left, and a usable item that is not a consumable is always used.
      if (GameState.Instance.ActiveInventory == inventory)
      {
        IUsable usableItem = item as IUsable;
        if (usableItem != null) // the item is usable
        {
          IConsumable consumableItem = item as IConsumable;
          if ((consumableItem != null && consumableItem.Uses > 0) || // is a consumable item with uses left
              (consumableItem == null)) // is not a consumable item
          {
            usableItem.Use();
          }
        }
      }
    }

    private void CharacterLandedOnTopScene(GameObject characterObject)
    {
      if(ForcedCharacter != null)
      {
        // A forced character needs no choice, so it is set up at once without waiting for the
        // level start.
        InitCharacter(characterObject);
      }
      else
      {
        // Removing before adding keeps a single subscription when several landings come before one
        // level start.
        GameState.Instance.OnLevelStarted -= LevelStarted;
        GameState.Instance.OnLevelStarted += LevelStarted; //make sure it's only added once
      }

    }

    private void LevelStarted()
    {
      // Uses SelectedCharacter, because a forced character was already handled when it landed.
      var characterObject = CharacterFactory.Instance.GetCharacterObject(SelectedCharacter);
      GameObject.GetComponentInChildren<CharacterLanding>().LandCharacter(characterObject);
      InitCharacter(characterObject);

      // Unsubscribes itself, so each landing leads to at most one build.
      GameState.Instance.OnLevelStarted -= LevelStarted;
    }


    private void InitCharacter(GameObject characterObject)
    {
      // The Character is built from CurrentCharacter, so a forced character wins over the selected
      // one. It is null when the object has no character skill.
      Character = characterObject.GetComponent<Game.Scripts.CharacterSkills.CharacterSkill>() is { } skill ? new Character(CurrentCharacter, skill, null) : null;
      // Listeners are called before the null check below, so they can receive null when the object
      // has no character skill.
      if (_onCharacterLoaded != null)
      {
        _onCharacterLoaded(Character);
      }

      if (Character == null)
      {
        // the object does not have a character skill attached
        return;
      }
      
      var inventoryComponent = characterObject.GetComponent<InventoryComponent>();
      if (inventoryComponent != null)
      {
        inventory = inventoryComponent.Inventory;
        if (inventory != null)
        {
          // This handler stays subscribed until LevelClosed removes it and drops the inventory
          // reference.
          inventory.OnItemAdded += this.ItemAdded;
        }
      }

        // Removing before adding keeps one subscription when several characters are initialised in
        // the same level.
        GameState.Instance.OnLevelClosed -= LevelClosed; //make sure it won't get added twice
      GameState.Instance.OnLevelClosed += LevelClosed;
    }

    private void LevelClosed()
    {
      if (inventory != null)
      {
        inventory.OnItemAdded -= this.ItemAdded;
        inventory = null;
      }
    }

    #endregion

    public enum CharacterFilter
    {
      ENABLE = 0,
      DISABLE = 1,
      RESET = 2,
    }

    /// <summary>
    /// Every character of the character table, unlocked or not.
    /// </summary>
    public IEnumerable<CharacterData> AllCharacters => Find.First<CharacterDataTable>()?.Items ?? Enumerable.Empty<CharacterData>();
  }
}
