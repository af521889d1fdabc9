/*
 * Picks a target tile among the level's tiles, filtered on the FIXED_BALL tag, and collects it
 * after Data.Delay. It then launches a flyer prefab that moves from the creator object to that
 * tile over Data.Duration. Init must run before Start, since Start asks the seeker built there for
 * the target.
 */
using System.Linq;
using Game.Characters;
using Game.DataTables.Skills;
using Game.Levels;
using Ixtarex.Engine;
using HappyTween;
using Ixtarex.Logs;

namespace Game.Scripts {
  public partial class ButterflyEffect {
    public ButterflyEffectData Data { set; get; }
    TargetSeeker targetSeeker;
    
    Level Level => level;
    World World => level.gameObject.world;
    
    public void Init() {
      targetSeeker = new TargetSeeker(Data.Priorities, Data.CreatorGameObject);
    }
    
    public void Start() {
      var targetTile = targetSeeker.GetTarget(Level.AllTiles.Where(tile => !tile.NotNull(TAGS.FIXED_BALL)));
      if (targetTile != null) {
        // If no target is found, nothing happens. Otherwise the collection is scheduled on the
        // target's object and waits for the delay; the callback ignores its index and count.
        Ixtarex.Templates.Timing.Timer.Instance.Schedule(targetTile.gameObject, Data.Delay, false,
            (idx, count) => { CollectTile(targetTile); });
      }
    }

    void CollectTile(Tile tile) {
      var targetComponent = tile.GameObject.GetComponent<Target>();

      if (targetComponent == null)
      {
        // A tile without a Target component gets one enabled by name, so OnCollect can always be
        // called.
        targetComponent = (Target)tile.GameObject.EnableComponent("Target");
      }

      targetComponent.OnCollect(playerRequest: false, comboState: null, intersectedMasks: null);

      CreateFlyerTo(tile.GameObject);
    }

    void CreateFlyerTo(GameObject flyerTarget) {
      var butterfly = World.InstantiatePrefab(Data.FlyerTemplateFileName);
      Log.Debug(Data.Delay.ValueInMilliseconds.ToString());
      Log.Debug(Data.Duration.ValueInMilliseconds.ToString());

      // The position tween runs in milliseconds, from the creator's position when the flyer is
      // made to the target's position.
      var tween = new LinearTween(butterfly).From(Data.CreatorGameObject.transform.Position)
          .To(flyerTarget.transform.Position)
          .Duration(Data.Duration.ValueInMilliseconds)
          .AddAdditiveTween(TYPE.POSITION);
      butterfly.AddComponent(tween);
    }
  }
}
