/*
 * Keeps a map from tiles to the clusters they can be blasted with, along with the skill clusters
 * and a level-end bombing cluster. Once per frame, outside stage transitions, the update rebuilds
 * the tile map in two passes: first it reuses the clusters kept from the last update, then it
 * finds new ones through tile connection rules and the powerup combinator. Other code reads the
 * results through the public properties. Between rebuilds it can patch the map with
 * OverrideTileCluster, CollectClusterForPowerup and RemoveClusterFromCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Characters;
using Game.CharacterSkills;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.Levels.Action_Masks_for_Tiles;
using Game.Scripts.Events;
using Game.Scripts.Powerups;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts {
  public partial class Clusterizer : Component, IFastAccess {
    /// <summary>
    /// Lazy waits to read the table singleton until a tile first needs connection data.
    /// </summary>
    private Lazy<TileConnectionDataTable> TileConnectionDataTable = new(() => Game.DataTables.TileConnectionDataTable.Instance);

    GameLogic gameLogic;
    Level level;
    GameSettings gameSettings;
    PowerupCombinator powerupCombinator;
    FreeBlastTapLogic freeBlastTapLogic;
    CharacterManager characterManager;
    LevelManager levelManager;
    List<AreaBase> areas;

    /// <summary>
    /// The ball the clusters are found around: the game logic's.
    /// </summary>
    Ball ball => gameLogic.ball;

    /// <summary>
    /// When set, the cluster search spreads from every tile, powerups included.
    /// </summary>
    bool needFreeBlastCheck;
    
    readonly int numOfClusterUpdatesPerFrame = 3;
    /// <summary>
    /// Compared with the application frame counter so that the rebuild runs at most once per frame.
    /// </summary>
    int lastUpdateFrame;

    /// <summary>
    /// Cleared and rebuilt in every update; between rebuilds, the public methods below add or
    /// remove entries.
    /// </summary>
    Dictionary<Tile, Cluster> allClusters = new();
    public Dictionary<Tile, Cluster> AllClusters => allClusters;

    /// <summary>
    /// Clusters carried from one update to the next; each rebuild drops those whose first tile lost
    /// its map entry.
    /// </summary>
    List<Cluster> uniqueBallClusters = new();
    public List<Cluster> UniqueBallClusters => uniqueBallClusters;

    Dictionary<CharacterSkillBase, Cluster> skillClusters = new();
    public Dictionary<CharacterSkillBase, Cluster> SkillClusters => skillClusters;

    Cluster levelEndBombingCluster;
    public Cluster LevelEndBombingCluster => levelEndBombingCluster;

    List<Cluster> powerupComboClusters = new();
    public List<Cluster> PowerupComboClusters => powerupComboClusters;

    /// <summary>
    /// True between the stage-transition started and finished events; while it is set, the update
    /// does no cluster work.
    /// </summary>
    bool stageTransitionHappening;



    public override void OnStart() {
      gameLogic = Find.First<GameLogic>();
      level = Find.First<Level>();
      gameSettings = Find.First<GameSettings>();
      powerupCombinator = Find.First<PowerupCombinator>();
      freeBlastTapLogic = Find.First<FreeBlastTapLogic>();
      characterManager = Find.First<CharacterManager>();
      levelManager = Find.First<LevelManager>();
      EventManager.Instance.OnStageTransitionStarted += OnStageTransitionStart;
      EventManager.Instance.OnStageTransitionFinished += OnStageTransitionEnd;
    }

    public override void OnStop() {
      EventManager.Instance.OnStageTransitionStarted -= OnStageTransitionStart;
      EventManager.Instance.OnStageTransitionFinished -= OnStageTransitionEnd;
    }

    public override void OnUpdate() {
      UpdateClustersIfNeeded();
    }

    void OnStageTransitionStart(Stage obj) {
      stageTransitionHappening = true;
      Engine.SetCheck("CLUSTER");
    }

    void OnStageTransitionEnd(Stage obj) {
      stageTransitionHappening = false;
      Engine.ClearCheck("CLUSTER");
    }

    /// <summary>
    /// The frame is recorded before the transition check, so a frame skipped during a transition is
    /// not retried later in that frame.
    /// </summary>
    void UpdateClustersIfNeeded() {
      if (GameApplication.Instance.FrameCounter == lastUpdateFrame) {
        return;
      }
      lastUpdateFrame = GameApplication.Instance.FrameCounter;
      
      if (stageTransitionHappening) {
        return;
      }

      // Tile clusters are rebuilt first, so the pruning below works on this frame's map.
      CollectTileClusters2();
      CollectSkillClusters();
      CollectLevelEndBombingCluster();
      List<Tile> tilesWithCluster = new List<Tile>(allClusters.Keys);
      List<Cluster> clusters = new List<Cluster>(allClusters.Values);
      foreach (Tile tile in tilesWithCluster) {
        if(tile.type != ObjectType.Item) continue;
        if (!clusters.Contains(allClusters[tile])) {
          allClusters.Remove(tile);
        } 
        else if(tile.GameObject.NotNull(TAGS.GENERATED) || tile.GameObject.Tags.Contains("Retired")) {
          allClusters.Remove(tile);
        }
      }

      // The loop stops at the first skill whose cluster holds the ball's tile, so later skills of
      // that character are not assigned here. Abilities are left as CollectSkillClusters stored them.
      foreach (Character character in characterManager.CharacterList) {
        if (character.Data != null) {
          if (character.Data is MiniMapData) {
            foreach (CharacterSkillBase skill in character.Data.Skills) {
              if (skill.ClusterForVFX != null && !(skill is AbilityBase)) {
                if (skill.ClusterForVFX.HasBall(gameLogic.ball.Tile)) {
                  skillClusters[skill] = skill.ClusterForVFX;
                  break;
                }
                else
                  skillClusters[skill] = skill.ClusterForVFX;
              }
            }
          }
        }
      }
    }    
    
    // Store cluster with the tiles we know about that have a cluster.
    // When Candidates are valid, store them with Tile as key.
    // When finding new Candidates, remove our current list of allCluster Tiles from that list.
    public void OverrideTileCluster(Tile tile, Cluster cluster) {
      // The entry lasts only until the next update clears the map.
      allClusters[tile] = cluster;
    }

    /// <summary>
    /// Builds the map by flood fill out from the ball's tile. The state used is the highest
    /// PowerupState below HeavyBlast that the combinator reports; for example, if states 1 and 3
    /// both report true, it is 3, and it is ShortComboTime when none do. The search runs only above
    /// ShortComboTime or when needFreeBlastCheck is set.
    /// </summary>
    void CollectTileClusters() {
      allClusters.Clear();
      PowerupState currentState = PowerupState.ShortComboTime;
      for (int count = 0; count < (int)PowerupState.HeavyBlast; count++) {
        if (powerupCombinator.CheckCurrentState((PowerupState)count)) {
          currentState = (PowerupState)count;
        }
      }
      if (needFreeBlastCheck || currentState > PowerupState.ShortComboTime) {
        freeBlastTapLogic.SetCurrentState(ball.Tile);
        List<Tile> seenTiles = new List<Tile>() { ball.Tile };
        List<Tile> candidates = freeBlastTapLogic.FindTileCandidates(ball.Tile, currentState).FindAll(t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL));
        while (candidates.Count > 0) {
          Tile tile = candidates[0];
          candidates.RemoveAt(0);
          if (!seenTiles.Contains(tile)) {
            Cluster cluster = freeBlastTapLogic.CheckTile(tile, currentState);
            if (cluster != null && cluster.IsValid()) {
              allClusters.AddRange(cluster.TilesInCluster.Where(
                  t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL)).ToDict(t => t, _ => cluster));
              var clusterCandidates = freeBlastTapLogic.FindTileCandidates(tile, currentState);
              clusterCandidates = clusterCandidates.FindAll(t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL));
              // Without needFreeBlastCheck, the search spreads only past Item tiles that are
              // neither Mover nor Swapper. Union keeps repeats out of the queue.
              if (!needFreeBlastCheck) {
                if (tile.type == ObjectType.Item) {
                  if (tile.powerupID != (int)PowerupID.Mover && tile.powerupID != (int)PowerupID.Swapper) {
                    candidates = candidates.Union(clusterCandidates).ToList();
                  }
                }               
              }
              else
                candidates = candidates.Union(clusterCandidates).ToList();
            }
            // A tile is marked seen even when its check fails, so no tile is checked twice in one
            // search.
            seenTiles.Add(tile);
          }
        }
      }
    }

    void CollectTileClusters2() {
      // The loop walks backwards so RemoveAt does not shift entries not yet visited. First throws
      // on a cluster whose TilesInCluster is empty.
      for (int k = uniqueBallClusters.Count - 1; k >= 0; k--) {
        if (!allClusters.ContainsKey(uniqueBallClusters[k].TilesInCluster.First())) {
          uniqueBallClusters.RemoveAt(k);
        }
      }
      // Records how many tiles each kept cluster held in the last map, before that map is cleared.
      Dictionary<Cluster, List<Tile>> clusterListGroups = new();

      foreach (Cluster cluster in uniqueBallClusters) {
        var group = allClusters.Where(kvp => kvp.Value == cluster)
            .Select(kvp => kvp.Key)
            .ToList();
        clusterListGroups.Add(cluster, group);
      }
      // Sort keys based on list size (biggest groups first)
      var sortedCollectedClusters = uniqueBallClusters.OrderByDescending(key => clusterListGroups[key].Count).ToList();
      allClusters.Clear();

      foreach (Tile candidate in level.AllTiles) {
        if (candidate.ActionMask is UsedMask || candidate.ActionMask is LockMask || candidate.ActionMask is ExplodingBallMask) continue;
        bool addedToCluster = false;
        foreach (Cluster cachedCluster in sortedCollectedClusters) {
          if (!cachedCluster.ClusterTileTypesListStorageIsCreated)
            cachedCluster.UpdateClusterTileTypesListStorage();
          if (cachedCluster.ClusterTileTypesListStorage.Contains(candidate.type)) {
            if (cachedCluster.PowerupPower <= levelManager.CurrentPowerupPower) {
              if (cachedCluster.Count >= powerupCombinator.MinClusterSize) {
                if (cachedCluster.GetState() != PowerupState.HeavyBlast) {
                  // The threshold is MinClusterSize in ShortComboTime and MinComboClusterSize in
                  // any other state below HeavyBlast.
                  int lowerClusterSize = powerupCombinator.MinClusterSize;
                  if (cachedCluster.GetState() != PowerupState.ShortComboTime)
                    lowerClusterSize = powerupCombinator.MinComboClusterSize;
                  // The type check has already passed, so the candidate joins only if the cluster
                  // contains it and its last group was smaller than the threshold. A FIXED_BALL
                  // tile also needs that group to have held more than one tile.
                  bool fixes = true;
                  if (candidate.HaveTag(TAGS.FIXED_BALL) && clusterListGroups[cachedCluster].Count <= 1)
                    fixes = false;
                  if (fixes && (cachedCluster.ClusterTileTypesListStorage.Contains(candidate.type) && (clusterListGroups[cachedCluster].Count >= lowerClusterSize)))
                    fixes = false;
                  if (fixes && cachedCluster.Contains(candidate)) {
                    allClusters[candidate] = cachedCluster;
                    addedToCluster = true;
                    break;
                  }
                }
              }
            }
          }
        }
        // If no match found, check tiles around every ball and make new cluster if new valid cluster is found
        if (!addedToCluster) {
          // Types the combinator does not allow with the ball's tile get no cluster in this
          // update.
          if (!powerupCombinator.IsAllowedType(ball.Tile, candidate.type)) continue;
          // a "cluster" is a set of adjacent tiles with the same type, non of which is a tile with a power
          Cluster newCluster = new Cluster();
          if ((candidate.type == ObjectType.Item || candidate.type == ObjectType.Ball || candidate.type == ObjectType.Tile) && !candidate.GameObject.NotNull(TAGS.GENERATED)) {
            // search the Tiles around the Ball to find a powerupComboCluster
            TileConnectionData data = TileConnectionDataTable.Value.GetConnectionDataForTile(candidate);
            // A tile with no connection data is skipped entirely.
            if (data == null) continue;
            // The first rule that yields a second cluster wins, and the remaining rules are not
            // tried.
            foreach (var finderRule in data.DoubleClusterFinderRules) {
              if (finderRule == null) continue;
              List<Tile> Clustertiles = DoubleClusterFinderRule.GetTileMatches(candidate, finderRule.Layout());
              powerupCombinator.MakeConnectedClusterWithCluster(candidate, Clustertiles, out var secondPowerCluster);
              if (secondPowerCluster != null) {
                newCluster = secondPowerCluster;
                break;
              }
            }
          }
          if (newCluster != null && newCluster.PowerupPower <= levelManager.CurrentPowerupPower) {
            newCluster.ResetHasBallCache();
            if (newCluster.Count >= powerupCombinator.MinClusterSize) {
              if (newCluster.GetState() != PowerupState.HeavyBlast) {
                int lowerClusterSize = powerupCombinator.MinClusterSize;
                if (newCluster.GetState() != PowerupState.ShortComboTime)
                  lowerClusterSize = powerupCombinator.MinComboClusterSize;
                bool fixes = true;
                if (candidate.HaveTag(TAGS.FIXED_BALL) && newCluster.Count <= 1)
                  fixes = false;
                // New clusters pass the same gates as kept ones; in addition, while the FILTER
                // character is on the map, they need at least 3 tiles.
                if (fixes && characterManager.IsCharacterOnMap(CharacterType.FILTER) && newCluster.Count < 3)
                  fixes = false;
                if (fixes && (newCluster.ClusterTileTypesListStorage.Contains(candidate.type) && (newCluster.Count >= lowerClusterSize)))
                  fixes = false;
                if (fixes) {
                  // Only the candidate is mapped here. The cluster carries into the next update
                  // only if its first tile ends up with a map entry.
                  allClusters[candidate] = newCluster;
                  uniqueBallClusters.Add(newCluster);
                }
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Adds clusters reachable from a powerup tile without clearing the map. A Mover tile uses the
    /// mover tap logic and any other uses the swapper's, in the PlacementPower state. These
    /// clusters never enter uniqueBallClusters, so the next rebuild drops them.
    /// </summary>
    public void CollectClusterForPowerup(Tile tile) {
      FreeBlastTapLogic tapLogic = tile.PowerupID == (int)PowerupID.Mover ? freeBlastTapLogic.mover : freeBlastTapLogic.swapper;
      tapLogic.SetCurrentState(tile);
      List<Tile> seenTiles = new List<Tile>() { tile };
      List<Tile> candidates = tapLogic.FindTileCandidates(tile, PowerupState.PlacementPower).FindAll(t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL));
      while (candidates.Count > 0) {
        Tile tile2 = candidates[0];
        candidates.RemoveAt(0);
        if (!seenTiles.Contains(tile2)) {
          Cluster cluster = tapLogic.CheckTile(tile2, PowerupState.PlacementPower);
          if (cluster != null && cluster.IsValid()) {
            allClusters.AddRange(cluster.TilesInCluster.Where(t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL)).ToDict(t => t, _ => cluster));
            var clusterCandidates = tapLogic.FindTileCandidates(tile2, PowerupState.PlacementPower);
            clusterCandidates = clusterCandidates.FindAll(t => t.ActionMask is NoMask && t.HaveTag(TAGS.FREE_BALL));
            candidates = candidates.Union(clusterCandidates).ToList();
          }
          seenTiles.Add(tile2);
        }
      }
    }

    /// <summary>
    /// Rebuilt each update. An ability is stored only while it is active, its map data is IsACTIVED
    /// and it is not out of the map, and its stored cluster may be null; any other skill is stored
    /// when it has a VFX cluster.
    /// </summary>
    void CollectSkillClusters() {
      skillClusters.Clear();
      foreach (Character character in characterManager.CharacterList) {
        if (character.Data != null) {
          if (character.Data is MiniMapData) {
            MiniMapData mapData = character.Data as MiniMapData;
            foreach (CharacterSkillBase skill in character.Data.Skills) {
              if (skill is AbilityBase id) {
                if (id.AbilityIsActive() && mapData.IsACTIVED && !skill.IsOUTOFMAP)
                  skillClusters[id] = id.ClusterForVFX;
              }
              else if (skill.ClusterForVFX != null) {
                if (skill.ClusterForVFX.HasBall(gameLogic.ball.Tile)) {
                  skillClusters[skill] = skill.ClusterForVFX;
                }
                else
                  skillClusters[skill] = skill.ClusterForVFX;
              }
            }
          }
        }
      }
    }

    void CollectLevelEndBombingCluster() {
      // Reset every update, so this cluster exists only while the level reports LevelEnd.
      levelEndBombingCluster = null;
      
      if (level.LevelEnd) {
        levelEndBombingCluster = powerupCombinator.CreateClusterForLevelEndBomb(level);
      }
    }

    public void RemoveClusterFromCache(Cluster cluster) {
      // The keys are copied first because removing from a Dictionary while enumerating it throws.
      Tile[] items = allClusters.Keys.ToArray();
      foreach (Tile tile in items) {
        if (allClusters[tile] == cluster) {
          allClusters.Remove(tile);
        }
      }
    }

    /// <summary>
    /// Only a FIXED_BALL tile causes work: every other tile in its ball's cluster has its cached
    /// computations cleared, which needs the tile's Ball and Cluster to be set.
    /// </summary>
    public void NotifyTileRemoved(Tile tile) {
      if (tile.HaveTag(TAGS.FIXED_BALL))
        foreach (Tile otherTile in tile.Ball.Cluster.TilesInCluster) {
          if (otherTile != tile) {
            otherTile.ClearCachedComputations();
          }
        }
    }

    /// <summary>
    /// Finds the stage the stages a staged level passes through have in common.
    /// </summary>
    public readonly Stages.LcaFinder lcaFinder = new Stages.LcaFinder();
  }
}
