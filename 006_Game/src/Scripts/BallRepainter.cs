using System;
using System.Collections.Generic;
using System.Linq;
using Game.CharacterSkills;
using Game.DataTables;
using Game.Levels;
using Game.Levels.Action_Masks_for_Tiles;
using Game.Levels.Tiles;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Scripts {
  public partial class BallRepainter {
    private World World => gameLogic.gameObject.world;
    private Level Level => level;

    BallColorUtils.BallColor targetBallColor;

    public BallColorUtils.BallColor BallColor { set => targetBallColor = value; }
    public uint TargetBallCount { set; private get; }
    public List<Tile> TargetBalls { get; private set; }
    public ItemData NewBallItemData { get; private set; }
    public string TargetBallTagName { get; private set; }

    /// <summary> Find all the non-selected target color balls (gray or used) </summary>
    public void FindBalls() {
      if (Level == null)
        return;

      // Cannot use Level needsRepaint (because of selected balls)
      var tilesWithTargetColorAndNoMask = Level.AllTiles
          .Where(tile => tile.type > ObjectType.Ball && tile.Ball.GetColor() == targetBallColor)
          .Where(tile => !(tile.ActionMask is ReservedTileMask))
          .Where(tile => !(tile.ActionMask is UsedMask))
          .Where(tile => tile.HaveTag(TAGS.FREE_GRAY_BALL));

      TargetBalls = new List<Tile>(tilesWithTargetColorAndNoMask);
      #if DEBUG || DEVELOPMENT
      Log.Debug(targetBallColor + " | tilesWithTargetColorAndNoMask=" + TargetBalls.Count);
      #endif
    }

    /// <summary> Reserve the balls to be repainted soon </summary>
    public void ReserveBalls() {
      if (TargetBalls == null)
        return;

      for (var i = 0; i < TargetBalls.Count; i++) {
        ReserveTile(TargetBalls[i]);
      }
    }

    /// <summary> Reserve one tile to be repainted soon </summary>
    public void ReserveTile(Tile tile) {
      tile.ActionMask = new ReservedTileMask(tile);
      tile.GameObject.EnableComponent<FrameAnimation2DPlayer>("BallReservedAnim");
      var cluster = PowerupCombinator.FindCluster(tile);
      if (cluster != null)
        PowerupCombinator.UpdateClusterState(cluster);
    }

    /// <summary> Change the balls color from gray(or selected gray) to new color </summary>
    public void PaintBalls() {
      if (TargetBalls == null)
        return;

      for (var i = 0; i < TargetBalls.Count; i++) {
        PaintTile(TargetBalls[i]);
      }
    }

    /// <summary> Change the ball color on the tile </summary>
    public void PaintTile(Tile tile) {
      var color = BallColorUtils.FromTag(TargetBallTagName);
      var sequence = BallLairConverter.CAMEOGrayBallConversionToColored;
      if (tile.bonus != null) {
        sequence = DirectionalBallPowerUpConversion.DirectionalBomberConversionTable.Find(x =>
            x.InConfig.ColoredSequence == tile.Ball.BallData.ItemDataSequenceKey).OutConfig.ColoredSequence;
        tile.bonus.DestroyGameObject();
        tile.bonus = null;
        tile.needsRepaint = true;
      }

      tile.ActionMask = new BallPaintedTileMask(tile, Level, true);
      //Previous Color "Gray"...
      var previousBallData = tile.Ball.BallData;
      tile.Ball.gameObject.DisableComponent<BallRotation>();
      GameLogic.SwapItem(tile, sequence, TargetBallTagName, color);
      var newItemDataKey = tile.Ball.BallData.ItemDataSequenceKey;
      if (previousBallData.powerup != null) {
        tile.Ball.BallData.powerup =
            DirectionalBallPowerUpConversion.DirectionalBomberConversionTable.Find(x =>
                x.InConfig.ColoredSequence == previousBallData.ItemDataSequenceKey).OutConfig.ColoredSequence;
        tile.Ball.gameObject.DestroyComponent<BallRotation>();
      }
      if (tile.Ball.CollideWithScale != 0) {
        tile.Ball.gameObject.DestroyComponent<CollideWithScaleOverride>();
        tile.Ball.CollideWithScale = 0;
      }

      Level.TripleCataComponent.collectionSchema.UpdateTileColorCollectionData(tile);
      GameLogic.SwapItemFromSequence(tile, newItemDataKey, "Item");
      if (previousBallData.characterData != null)
        tile.GameObject.Find("CAMEOColoredAuraAnim")?.Destroy();
    }

    void InitTargetBallTagName() {
      Log.Assert(targetBallColor != null);
      var grayBallColorTag = targetBallColor.GetGrayColorTag(); //gray_ball
      var grayBallColor = BallColorUtils.FromTag(grayBallColorTag);
      var randomAllowedBallColor = BallColorUtils.RandomColor(grayBallColor, false);

      TargetBallTagName = randomAllowedBallColor.GetColorTag(); // green_ball, red_ball, ...
    }

    void InitNewTileItemData() {
      Log.Assert(targetBallColor != null);

      var sequence = BallLairConverter.CAMEOGrayBallConversionToColored;
      var template = LevelDataManager.Instance.GetBallTemplateFile();
      var ballAssetKey = BallData.GetAssetKeys(targetBallColor.config, false, sequence);

      Log.Assert(ballAssetKey != null && ballAssetKey.Count > 0);

      NewBallItemData = GameLogic.CreateItem(template, ballAssetKey[0]);
      NewBallItemData.SetColor(colorTagName: TargetBallTagName);
      Log.Assert(NewBallItemData != null);
    }

    public BallRepainter() {
    }
  }
}
