/*
 * Starts a butterfly effect whenever this object's tile is collected, except while the pre-start
 * stage is current. The effect is set up once in OnStart, and OnStop removes the handlers that
 * OnStart added.
 */
using System.Collections.Generic;
using Game.Characters;
using Game.DataTables.Skills;
using Game.Levels;
using Game.Scripts.Stages;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
  public partial class Butterfly : Component, IFastAccess {
    /// <summary>
    /// These setters write straight into butterflyEffect.Data, so Data must already exist when the
    /// properties are assigned.
    /// </summary>
    [ComponentProperty("FlyDuration", ComponentProperty.Usage.Static, 0.1f, 10f, 0.3f)]
    public Time FlyDuration { set => butterflyEffect.Data.Duration = value; }
    [ComponentProperty("WaitBeforeFly", ComponentProperty.Usage.Static, 0.1f, 10f, 0.3f)]
    public Time WaitBeforeFly  { set => butterflyEffect.Data.Delay = value; }
    /// <summary>
    /// Must be set before OnStart, because Init builds the target seeker from these priorities.
    /// </summary>
    public List<SeekerSkillData.TargetChance> SeekerPriorities { set; private get; }

    Tile Tile => GameObject.GetComponent<Tile>();
    
    
    public override void OnStart() {
      butterflyEffect.Data.Priorities = SeekerPriorities;
      butterflyEffect.Init();
      Tile.NotifyOnTileCollect += TileBeingCollected;
      stageTransitionWatcher.TransitionCompleted += OnTransitionEnd;
    }

    public override void OnStop() {
      Tile.NotifyOnTileCollect -= TileBeingCollected;
      stageTransitionWatcher.TransitionCompleted -= OnTransitionEnd;
    }

    void TileBeingCollected(Tile tile) {
      StartButterflyEffect();
    }

    void StartButterflyEffect() {
      // A collection during the pre-start stage starts no effect.
      if (stageManager.CurrentStage is PreStartStage) {
        return;
      }

      butterflyEffect.Start();
    }
  }
}
