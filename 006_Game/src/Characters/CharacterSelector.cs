/*
 * Shows the unlocked characters in a carousel collection and commits the choice to the
 * CharacterManager found in a parent object. On start it waits for the character table, reads the
 * unlocked list and subscribes to the level start. At level start it either commits the current
 * entry without a carousel, or builds the collection by wrapping one factory object per entry.
 * Each update turns the centre entry toward 55 degrees and the others back to 0, draws every entry
 * but the centre as a silhouette, and manages outlines. Callers supply a displacement getter and a
 * position-change action; the action is called when an entry moves to the top scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.DataTables;
using Game.Characters;
using Game.Characters.Animators;
using Game.Components;
using Game.Inventories;
using Game.Scripts;
using Game.Tutorials;
using Rotator = Game.Characters.Animators.Rotator;
using Ixtarex.Aspects;
using Ixtarex.Util;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Game.Characters
{
  [Component("Characters/Character selector", false)]
  public partial class CharacterSelector : Component, ICollectionManager, IFastAccess
  {
    private const string kReferencesCategory = "References";
    private const string kConfigCategory = "Config";

    [Category(kReferencesCategory)]
    public Collection.Settings CollectionSettings { private get; set; }

    [Category(kReferencesCategory)]
    public CameraComponent Camera { private get; set; }

    [Category(kReferencesCategory)]
    public GameObject CameraTarget { private get; set; }

    [Category(kReferencesCategory)]
    public GameObject CameraLevelEndTarget { private get; set; }

    [Category(kConfigCategory)]
    public Time EnterDetailAnimationLength { private get; set; }

    [Category(kConfigCategory)]
    public float CharacterLevelEndScale { private get; set; }

    /// <summary>
    /// Setting this refreshes the carousel at once instead of waiting for the next update.
    /// </summary>
    public bool OutlineEnabled { set { outlineEnabled = value; UpdateCollections(); } }

    private CharacterManager characterManager;
    private CharacterDataTable characterDataTable;
    private Inventory inventory;

    public event Action CharacterTap;
    public event EventHandler<CharacterChangedEventArgs> OnCharacterLoaded;
    public event EventHandler<CharacterUnloadedEventArgs> OnCharacterUnloaded;

    private Collection collection;
    private GameObject characterNode;

    /// <summary>
    /// Positions line up with the collection's entries: UpdateCollections and EntryLoaded read
    /// Entries[i] for collection index i, so both must keep the same order and length.
    /// </summary>
    public CharacterData[] Entries { get; private set; }
    ICollection ICollectionManager.Entries { get { return Entries; } }
    /// <summary>
    /// The carousel's centre; the first entry while no carousel was made (a level that lets no one
    /// choose commits it).
    /// </summary>
    public int SelectedIndex { get { return collection?.CenterIndex ?? 0; } }

    private Func<Tuple<int, float>> displacementGetter;

    private Action<CharacterChangedEventArgs> characterChangedFunction;

    /// <summary>
    /// Both routines are cancelled and cleared by DestroyTransition when the selector is
    /// deactivated.
    /// </summary>
    private Coroutine characterTransitionRoutine;
    private Coroutine cameraTransitionRoutine;

    private bool outlineEnabled = false;

    public class CharacterChangedEventArgs : EventArgs
    {
      private readonly int _index;

      public int Index { get { return _index; } }

      public CharacterChangedEventArgs(int index, Vector3 worldPosition, Vector3 worldScale)
      {
        // Only the index is kept.
        _index = index;
      }
    }

    public class CharacterUnloadedEventArgs : EventArgs
    {
      private int _index;

      public int Index { set { _index = value; } }

      public CharacterUnloadedEventArgs(int index) { _index = index; }
    }

    #region life cycle

    public override void OnStart()
    {
      base.OnStart();

      // loop until the game data table is ready
      while (!GameState.Instance.GetDataTableStatus<CharacterDataTable>().IsReady())
      {
        // Blocks the calling thread, polling every 15 ms, until the character table reports ready.
        // Entries and the table are read only after this.
        System.Threading.Thread.Sleep(15);
      }

      // set up parameters
      Entries = GetCharacterDataList();
      characterDataTable = GameState.Instance.GameDataTable.GetTable<CharacterDataTable>();

      // Needed by LevelStarted, which writes the chosen character into this manager.
      characterManager = GameObject.GetComponentInParent<CharacterManager>();

      // Removing before adding keeps one subscription when the selector is started again.
      GameState.Instance.OnLevelStarted -= LevelStarted;
      GameState.Instance.OnLevelStarted += LevelStarted; //make sure it is not subscribed twice
    }
    
    private void LevelStarted()
    {
      var rankMixing = GameState.Instance.ProgressionDataTable.GetLevelSelected().CharacterRankMixing;

      // For example, with rank mixing on, the filter at RESET and a forced character set while
      // AlwaysEnableCharacterSelector is false, the third test is true and no carousel is made.
      if (rankMixing == CharacterRankMixing.Disable || 
          CharacterManager.charFilter == CharacterManager.CharacterFilter.DISABLE || 
          !(CharacterManager.AlwaysEnableCharacterSelector || characterManager.ForcedCharacter == null))
      {
        // With no collection SelectedIndex is 0, so the first entry is committed.
        // DestroyCollection clears any carousel from an earlier level.
        characterManager.SelectedCharacter = this.Entries[this.SelectedIndex];
        DestroyCollection();
        return;
      }

      CreateCollection();
    }

    public override void OnStop()
    {
      if (Camera != null)
      {
        Camera.transform.localPosition = Vector3.zero;
        Camera.transform.localRotation = Quaternion.identity;
      }

      if (collection == null) return;

      // Moves the carousel back to its first position before its entries are taken apart.
      collection.MoveTo(0, 0);

      // Entries are removed and factory characters released only while the pool factory exists.
      // The collection is disposed in either case.
      if (ObjectPoolFactory.IsCreated)
      {
        foreach (CharacterData characterData in Entries)
        {
          // Each wrapper is looked up under the key "Character{Id}Button". When one is found, the
          // factory's character is removed, the wrapper is destroyed, and the entry under the bare
          // Id is removed too.
          var entry = collection.RemoveEntry(string.Format("Character{0}Button", characterData.Id));
          if (entry != null)
          {
            CharacterFactory.Instance.RemoveCharacter(characterData);
            entry.gameObject.Destroy();
            collection.RemoveEntry(characterData.Id);
          }
        }
      }
      DestroyCollection();
    }

    public override void OnActivate()
    {
      base.OnActivate();
    }

    /// <summary>
    /// Create the collection for character entries
    /// </summary>
    private void CreateCollection()
    {
      // get the characters to be shown
      Entries = GetCharacterDataList();

      // Entries was just read again, so the carousel shows the unlocked list as it stands at this
      // level start.
      collection = CollectionFactory.Instance.CreateCollection(CollectionSettings);

      foreach (CharacterData characterData in Entries)
      {
        // Each character object is keyed by its character Id.
        collection.WrapEntry(
          CharacterFactory.Instance.GetCharacterObject(characterData), 
          characterData.Id);
      }

      // These handlers are removed in OnDestroy while the collection still exists.
      collection.OnEntryLoaded += EntryLoaded;
      collection.OnEntryUnloaded += EntryUnloaded;
      collection.OnEntryBecameVisible += EntryBecameVisible;
    }

    private void DestroyCollection()
    {
      if (collection != null)
      {
        collection.Dispose();
        collection = null;
      }
    }

    private void DestroyTransition()
    {
      if (characterTransitionRoutine != null)
      {
        characterTransitionRoutine.Cancel();
        characterTransitionRoutine = null;
      }

      if (cameraTransitionRoutine != null)
      {
        cameraTransitionRoutine.Cancel();
        cameraTransitionRoutine = null;
      }
    }

    public override void OnDeactivate()
    {
      base.OnDeactivate();

      DestroyTransition();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      if (collection != null)
      {
        collection.OnEntryLoaded -= EntryLoaded;
        collection.OnEntryUnloaded -= EntryUnloaded;
        collection.OnEntryBecameVisible -= EntryBecameVisible;
      }
    }

    private void EntryLoaded(int index, GameObject characterObject)
    {
      // The collection index is used directly on Entries, which relies on the two keeping the same
      // order.
      var characterData = Entries[index];

      // ensure pooled characters are visible
      characterObject.SetActive(true);

      // For each ability animation, the token is mapped to a rule through the table and the rule
      // is resolved to a string through GameState. The result is registered on the controller
      // together with the ability's effects and sound.
      var animationController = characterObject.GetComponentInChildren<CharacterAnimationController>();
      var skillAnimations = characterData.AbilityAnimationData;
      for (int i = 0; i < characterData.AbilityAnimationData.Length; ++i)
      {
        var skillTokenRule = characterDataTable.GetSkillMapAnimation(skillAnimations[i].Token);
        animationController.AddSkillAnimation(GameState.Instance.Get<string>(skillTokenRule), skillAnimations[i].Ability.FXs, skillAnimations[i].Ability.Sound);
      }
    }

    private void EntryUnloaded(int index)
    {
      var eventArgs = new CharacterUnloadedEventArgs(index);
      OnCharacterUnloaded?.Invoke(this, eventArgs);
    }

    private void EntryBecameVisible(GameObject characterObject)
    {
      // sets the object parent as character tweens
      characterObject.transform.SetParent(characterNode.transform, false);
      characterObject.transform.localRotation = Quaternion.identity;
    }

    public override void OnUpdate()
    {
      UpdateCollections();
    }

    /// <summary>
    /// Update collection and make sure all items are in correct rotation
    /// </summary>
    private void UpdateCollections()
    {
      // Outlines are turned on only outside the top scene and while OutlineEnabled was last set to
      // true.
      bool isOutlineEnabled = GameState.Instance.LastKnownMode != GameMode.TopScene && outlineEnabled;

      if (collection != null)
      {
        for (int i = 0; i < collection.ActualEntries.Length; ++i)
        {
          var characterData = Entries[i];
          var characterObject = collection.ActualEntries[i].gameObject;

          if (characterObject == null) continue;

          // The first child is the node that RotateCharacter turns; its angle is tracked per node
          // in characterAngles.
          var characterNode = characterObject.transform.GetChild(0).gameObject;

          if (i == collection.CenterIndex)
          {
            // For example, at 540 degrees a second and a 0.02 s frame the step is 10.8. From 0 the
            // node reaches 54 after five frames, and on the sixth the gap of 1 is within the step,
            // so it snaps to 55.
            RotateCharacter(characterNode, 55f, 360f * 1.5f);

            if(isOutlineEnabled)
              characterObject.GetComponentsInChildren<CharacterOutlineController>().ForEach(outliner => outliner.EnableOutline(characterData));
          }
          else
          {
            // No speed is given, so entries off the centre snap back to 0 in one frame.
            RotateCharacter(characterNode, 0f);

            if(!isOutlineEnabled)
              characterObject.GetComponentsInChildren<CharacterOutlineController>().ForEach(outliner => outliner.DisableOutline(characterData));

          }

          // Every entry except the centre one is drawn as a silhouette.
          ToggleCharacterSilhuette(characterObject, i != collection.CenterIndex);
        }
      }
    }

    private void ToggleCharacterSilhuette(GameObject characterObject, bool enable)
    {
      IEnumerable<MaterialsController> materialControllers;
      // Enabling goes through the controllers found among the children, while restoring goes only
      // through those on the object itself.
      materialControllers = enable ? 
        characterObject.GetComponentsInChildren<MaterialsController>(false) : 
        characterObject.GetComponents<MaterialsController>();

      if (enable)
      {
        foreach (MaterialsController mc in materialControllers)
        {
          foreach (var r in mc.Renderers)
          {
            // Every renderer gets the controller's silhouette material; RestoreDefault later puts
            // the controller's default back.
            mc.ChangeMaterial(r, mc.SilhouetteMaterial);
          }   
        }
      }
      else
      {
        foreach (MaterialsController mc in materialControllers)
        {
          foreach (var r in mc.Renderers)
          {
            mc.RestoreDefault(r);
          }   
        }
      }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Sets a getter function that will return a tuple containing info about the
    /// character next position in the number of tiles to be advanced, and how much
    /// distance is left.
    /// </summary>
    /// <param name="displacementGetter">The getter function</param>
    public void SetDisplacementGetter(Func<Tuple<int, float>> displacementGetter)
    {
      this.displacementGetter = displacementGetter;
    }

    /// <summary>
    /// Sets up an action that handles character position changes for camera and
    /// animation.
    /// </summary>
    /// <param name="characterChangedFunction">Character change action</param>
    public void SetCharacterPositionSetter(Action<CharacterChangedEventArgs> characterChangedFunction)
    {
      this.characterChangedFunction = characterChangedFunction;
    }

    private async void MoveToTopScene(int characterIndex)
    {
      // An index outside the collection falls back to the carousel's centre entry.
      var collectionItemIndex = BacktrackClusterToEndIndex(characterIndex);

      // if there is no current character, nothing to be done
      var itemObject = collection.ActualEntries[collectionItemIndex == null ? collection.CenterIndex : collectionItemIndex.Value];
      if (itemObject == null) return;

      // The item's parent and the node's parent are recorded so that they can be restored once the
      // camera move ends.
      MonoSimpleCurve3 curve = GetAnimationCurve(itemObject, out (GameObject, GameObject) parents);
        var characterEnterDetailsAnimator = CharacterEnterDetailsAnimator.NewInstance(
          collection, characterNode, curve, CharacterLevelEndScale);

      // Fever time is wanted only in Levels or PreLobby mode, and only when the item's Rotator
      // reports at least 12 layers. PlayTask sets the fever controller and completes at once.
      await PlayTask(wantsFeverTime:((GameState.Instance.LastKnownMode == GameMode.Levels || GameState.Instance.LastKnownMode == GameMode.PreLobby)
      && itemObject.GetComponent<Rotator>().GetLayerCount() >= 12),
        itemObject.GetComponent<FeverCharacterController>());


      // The change action always receives index 0 from this path.
      var eventArgs = new CharacterChangedEventArgs(0, Vector3.zero, Vector3.zero);
      characterChangedFunction?.Invoke(eventArgs);
      
      // The camera move is kept in cameraTransitionRoutine so that DestroyTransition can cancel it
      // on deactivate.
      cameraTransitionRoutine = Coroutine.Run(
        characterEnterDetailsAnimator.MoveCameraToDetails(Camera.transform, EnterDetailAnimationLength));

      await cameraTransitionRoutine.Task;

      cameraTransitionRoutine.Task.Dispose();
      // The parents are restored before the curve is destroyed.
      curve.RestoreParent(parents.Item1, parents.Item2);
      
      curve.Destroy();
      characterEnterDetailsAnimator.Destroy(); //to prevent other monobehaviors from being messed up with, from OnDisable
    }

    public void ResumeCharacterAnimation(int index)
    {
      // Returns without effect when the entry has no animation controller.
      var animationController = collection.GetEntry(index).GetComponentInChildren<CharacterAnimationController>();
      if (animationController == null) return;

      animationController.ResumeAnimation();
    }

    public void PauseCharacterAnimation(int index)
    {
      var animationController = collection.GetEntry(index).GetComponentInChildren<CharacterAnimationController>();
      if (animationController == null) return;

      animationController.PauseAnimation();
    }
    #endregion

    /// <summary>
    /// The characters the selector shows: the unlocked ones.
    /// </summary>
    private CharacterData[] GetCharacterDataList() => CharacterManager.UnlockedCharacters.ToArray();

    /// <summary>
    /// Holds the last angle set for each node, in degrees. A node not seen before starts at 0,
    /// because TryGetValue leaves the default.
    /// </summary>
    private readonly Dictionary<GameObject, float> characterAngles = new Dictionary<GameObject, float>();

    /// <summary>
    /// Turns the character's node toward the angle (degrees about the up axis), by at most speed
    /// degrees a second; at once when no speed is given.
    /// </summary>
    private void RotateCharacter(GameObject node, float angle, float speed = 0f)
    {
      characterAngles.TryGetValue(node, out float current);
      float step = speed * Time.DeltaTime;
      // Moves by one step toward the target, or lands on it when no speed is given or the gap is
      // no larger than the step.
      current = speed <= 0f || Math.Abs(angle - current) <= step ? angle : current + Math.Sign(angle - current) * step;
      characterAngles[node] = current;
      node.transform.localRotation = new Quaternion(Vector3.Up, Angle.FromDegrees(current));
    }

    /// <summary>
    /// The collection's item of the character's index; null when the collection has none there.
    /// </summary>
    private int? BacktrackClusterToEndIndex(int characterIndex) =>
      characterIndex >= 0 && characterIndex < collection.ActualEntries.Length ? characterIndex : (int?)null;

    /// <summary>
    /// The curve the item moves along into its details, put on the item; the parents are the
    /// item's and the character node's, which the curve gives back.
    /// </summary>
    private MonoSimpleCurve3 GetAnimationCurve(GameObject itemObject, out (GameObject, GameObject) parents)
    {
      // The parents are captured before the curve component is added to the item.
      parents = (itemObject.Parent, characterNode.Parent);
      var curve = itemObject.AddComponent<MonoSimpleCurve3>();
      (curve.Item, curve.Node) = (itemObject, characterNode);
      return curve;
    }

    /// <summary>
    /// Plays the character's entry, its fever time on when wanted.
    /// </summary>
    private System.Threading.Tasks.Task PlayTask(bool wantsFeverTime, FeverCharacterController feverController)
    {
      if (feverController != null)
        feverController.Enabled = wantsFeverTime;
      return System.Threading.Tasks.Task.CompletedTask;
    }
  }
}
