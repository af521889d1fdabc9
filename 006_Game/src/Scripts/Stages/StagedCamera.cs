/*
 * Moves a camera between the stages of a level and keeps it following a tile. SetStage swaps the
 * active stage, points the level edge mesh generator at that stage's edge corners and places the
 * camera. The three Move methods start coroutines that step the camera horizontally frame by frame
 * toward a stage, then hand over to SetStage. OnUpdate eases the camera toward followedTile, which
 * only SearchAndFollowTile sets. SetNewWorldPosition moves the level position and the edge glow
 * along with the camera. OnStart must run first, because every other method uses the generator it
 * fetches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Game.Components;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using DebugAttribute = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;

namespace Game.Scripts.Stages
{
    public partial class StagedCamera: Component
    {
        /// <summary>
        /// When true, SearchAndFollowTile ends without following its tile if it was given no
        /// completion callback.
        /// </summary>
        [Debug]
        private bool startShowcaseUnderLevel;
        
        public bool StartShowcaseUnderLevel
        {
            set => startShowcaseUnderLevel = value;
        }
        
        /// <summary>
        /// Scales the per-frame step in the Move coroutines. MoveCameraThroughStages and
        /// MoveCameraToStage set it to 12, which replaces any value given through the setter.
        /// </summary>
        [Debug]
        private float cameraMovementSpeed;

        public float CameraMovementSpeed
        {
            set => cameraMovementSpeed = value;
        }
        
        /// <summary>
        /// Lerp factor per second in OnUpdate; the unlocked branch also multiplies it by the
        /// distance-based multiplier.
        /// </summary>
        [Debug]
        private float cameraFollowSpeed;
        
        public float CameraFollowSpeed
        {
            set => cameraFollowSpeed = value;
        }
        
        /// <summary>
        /// Upper bound of OnUpdate's speed range; distances beyond it add no further speed.
        /// </summary>
        [Debug]
        private float targetMaxFollowDistance;
        
        public float TargetMaxFollowDistance
        {
            set => targetMaxFollowDistance = value;
        }
        
        /// <summary>
        /// Below this distance to the target, OnUpdate leaves the camera where it is.
        /// </summary>
        [Debug]
        private float targetMinFollowDistance;

        public float TargetMinFollowDistance
        {
            set => targetMinFollowDistance = value;
        }
        
        /// <summary>
        /// While this is null, OnUpdate does nothing; it is assigned only after SearchAndFollowTile
        /// finds a tile that has a followed object.
        /// </summary>
        [Debug]
        private Tile followedTile;

        private Tile FollowedTile
        {
            set
            {
                followedTile = value;
                Log.Warning("New followed tile is: " + value?.GameObject + " Pos: " + followedTile?.transform.position);
            }
        }
        
        /// <summary>
        /// When true, OnUpdate follows only in y and z and keeps the current x.
        /// </summary>
        [Debug]
        private bool horizontalFollowLock;
        
        public bool HorizontalFollowLock
        {
            set => horizontalFollowLock = value;
        }

        /// <summary>
        /// Added to the tile's position to give the follow target; SetStage resets it to a fixed
        /// value each time.
        /// </summary>
        private Vector3 positionOffset;

        public Vector3 PositionOffset
        {
            set => positionOffset = value;
        }

        /// <summary>
        /// The staged camera's own camera, on its object.
        /// </summary>
        private CameraComponent UniqueCamera => GameObject.GetComponent<CameraComponent>();

        private IEnumerator cameraMovement;
        private Action movedOneStage;

        public event Action MovedOneStage
        {
            add => movedOneStage += value;
            remove => movedOneStage -= value;
        }

        private Stage currentStage;

        private LevelEdgeMeshGenerator leveledgeMeshGenerator;

        public override void OnStart()
        {
            leveledgeMeshGenerator = GameObject.GetComponent<LevelEdgeMeshGenerator>();

            // The other methods dereference leveledgeMeshGenerator, so none of them may be called
            // before this runs.
            leveledgeMeshGenerator.OverrideLevedgePointsWorldSpace = true;
        }

        public void SetStage(Stage stage, Action OnCameraMoveComplete = null)
        {
            // The old stage is deactivated before the new one is activated, so only one stage
            // object stays active through this method.
            if (currentStage != null)
            {
                currentStage.GameObject.SetActive(false);
                currentStage.OnDeactivate();
            }
            currentStage = stage;
            currentStage.GameObject.SetActive(true);
            currentStage.OnActivate();

            // Without a callback the camera is locked horizontally; MoveCameraToStage passes its
            // onComplete here so that a free follow can begin after the move.
            HorizontalFollowLock = OnCameraMoveComplete == null;

            var targetPos = currentStage.GetLevelPosition();
            var edges = currentStage.GetLevelEdges();

            // Copies the stage's first four edge corner indices, so GetLevelEdges must return at
            // least four.
            leveledgeMeshGenerator.ActiveLevelEdgeCornerIndices = new[]
            {
                edges[0],
                edges[1],
                edges[2],
                edges[3]
            };

            PositionOffset = new Vector3(0, 2, -15);

            // Runs after currentStage is replaced, so the level offset computed inside uses the
            // new stage's camera.
            SetNewWorldPosition(targetPos);
        }

        public void MoveCameraThroughStages(IEnumerable<Stage> stages, Action onComplete = null)
        {
            IEnumerator MovementCoroutine()
            {
                Stage firstStage = null;
                float deltaView = 0;

                foreach (var stage in stages)
                {
                    if (firstStage == null)
                    {
                        firstStage = stage;
                        // 2·tan(fov/2)·distance is the view extent at that distance, negated. With
                        // fov 90 and distance 10 this gives -20, a jump of 20 units left before
                        // the first move.
                        deltaView = (-(2 * Mathf.Tan((currentStage.UniqueCamera.fieldOfView * Mathf.PI / 180) * 0.5f) 
                            * Vector3.Distance(firstStage.GameObject.WorldPosition, GameObject.WorldPosition)));
                    }

                    // The stage that is already current is skipped, so a sequence holding only
                    // currentStage goes straight to onComplete.
                    if (stage != currentStage)
                    {
                        stage.EnableUniqueCamera();
                        stage.UpdateProjection();
                        
                        var x = leveledgeMeshGenerator.NoChangeEntityMask;
                        currentStage.SetAllChildrenActive(false, x);
                        
                        // During the move the first corner stays with the stage being left and the
                        // other three switch to the stage being entered.
                        leveledgeMeshGenerator.ActiveLevelEdgeCornerIndices = new[]
                        {
                            currentStage.GetLevelEdges()[0],
                            stage.GetLevelEdges()[1],
                            stage.GetLevelEdges()[2],
                            stage.GetLevelEdges()[3]
                        };

                        HorizontalFollowLock = true;
                        GameObject.WorldPosition = GameObject.WorldPosition + new Vector3(deltaView, 0, 0);
                        var iCurrentDist = 0f;
                        cameraMovementSpeed = 12;

                        while (true)
                        {
                            // Step size is proportional to the gap, so the camera slows as it
                            // closes in. With the stage at x 30, the camera at 10, DeltaTime 0.02
                            // and speed 12: gap 32 - 10 = 22, step 22·0.02·12 = 5.28 to the right.
                            var vMovement = Mathf.Abs(stage.GameObject.WorldPosition.x + 2) -
                                             Mathf.Abs(GameObject.WorldPosition.x);
                            var v1 = Mathf.Abs(vMovement);
                            iCurrentDist = v1 * Time.DeltaTime * cameraMovementSpeed;
                            if (vMovement > 0)
                                transform.Translate(Vector3.Right * iCurrentDist);
                            else
                                transform.Translate(Vector3.Left * iCurrentDist);

                            // Stops once the horizontal gap is within the stage's FlashPoint.x
                            // plus 2, so this loop yields until that holds.
                            if (Mathf.Abs(GameObject.WorldPosition.x - stage.GameObject.WorldPosition.x) <= stage.FlashPoint.x + 2)
                                break;

                            yield return null;
                            
                        }

                        // Recomputed from the stage just reached, so the next stage's jump uses
                        // that stage's camera and distance.
                        deltaView = (-(2 * Mathf.Tan((stage.UniqueCamera.fieldOfView * Mathf.PI / 180) * 0.5f) * Vector3.Distance(stage.GameObject.WorldPosition, GameObject.WorldPosition)));

                        x = leveledgeMeshGenerator.NoChangeEntityMask;
                        stage.SetAllChildrenActive(true, x);
                        x = leveledgeMeshGenerator.NoChangeEntityMask;
                        currentStage.SetAllChildrenActive(false, x);

                        // Called without a callback, so the horizontal lock stays on between
                        // stages.
                        SetStage(stage);
                        yield return null;
                    }
                }

                // Runs once after every stage has been handled, including when every stage was
                // skipped.
                onComplete?.Invoke();
            }
            
            State.StartCoroutine(MovementCoroutine());
        }

        public void MoveCameraToStage(Stage targetStage, bool snapToTarget = false, Action onComplete = null)
        {
            IEnumerator MovementCoroutine()
            {
                if (targetStage != currentStage)
                {
                    var x = leveledgeMeshGenerator.NoChangeEntityMask;
                    // currentStage may still be null on the first move, hence the null check.
                    currentStage?.SetAllChildrenActive(false, x);

                    targetStage.EnableUniqueCamera();
                    targetStage.UpdateProjection();

                    // Jumps by the negated view extent at the distance to the target, as
                    // MoveCameraThroughStages does before its loop.
                    if(GameObject.WorldPosition.x < 0) 
                        GameObject.WorldPosition = GameObject.WorldPosition 
                                             + new Vector3((-(2 * Mathf.Tan((targetStage.UniqueCamera.fieldOfView * Mathf.PI / 180) * 0.5f) *
                                                            Vector3.Distance(GameObject.WorldPosition, targetStage.GameObject.WorldPosition))), 0, 0);
                    else
                        GameObject.WorldPosition = GameObject.WorldPosition 
                                             + new Vector3((-(2 * Mathf.Tan((targetStage.UniqueCamera.fieldOfView * Mathf.PI / 180) * 0.5f) *
                                                            Vector3.Distance(GameObject.WorldPosition, targetStage.GameObject.WorldPosition))), 0, 0);

                    var iCurrentDist = 0f;

                    HorizontalFollowLock = true;
                    while (true)
                    {
                        var vMovement = Mathf.Abs(targetStage.GameObject.WorldPosition.x + 2) -
                                         Mathf.Abs(GameObject.WorldPosition.x);
                        var v1 = Mathf.Abs(vMovement);
                        iCurrentDist = v1 * Time.DeltaTime * cameraMovementSpeed;
                        if(vMovement > 0)
                            transform.Translate(Vector3.Right * iCurrentDist);
                        else
                            transform.Translate(Vector3.Left * iCurrentDist);

                        // Same stop rule as in MoveCameraThroughStages: within FlashPoint.x plus 2
                        // of the target's x.
                        if (Mathf.Abs(GameObject.WorldPosition.x - targetStage.GameObject.WorldPosition.x) <= targetStage.FlashPoint.x + 2)
                            break;

                        yield return null;
                    }

                    x = leveledgeMeshGenerator.NoChangeEntityMask;
                    targetStage.SetAllChildrenActive(true, x);

                    var edges = targetStage.GetLevelEdges();

                    leveledgeMeshGenerator.ActiveLevelEdgeCornerIndices = new[]
                    {
                        edges[0],
                        edges[1],
                        targetStage.GetLevelEdges()[2],
                        targetStage.GetLevelEdges()[3]
                    };

                    // Passing onComplete turns the horizontal lock off whenever a callback exists,
                    // so OnUpdate may then follow freely.
                    SetStage(targetStage, onComplete);

                    // With snapping, SearchAndFollowTile invokes onComplete itself once the tile
                    // is found or given up on; otherwise it is invoked here.
                    if (snapToTarget)
                        SearchAndFollowTile(targetStage.TargetTag, onComplete);
                    else
                        onComplete?.Invoke();

                    cameraMovementSpeed = 12;
                }
                else
                {
                    // Already on the target stage: no movement, only a search for its target tile.
                    SearchAndFollowTile(targetStage.TargetTag, onComplete);
                }

                yield return null;
            }
            
            State.StartCoroutine(MovementCoroutine());
        }

        public void MoveAfterLastStage(Stage lastStage, bool isReversed)
        {
            IEnumerator MovementCoroutine()
            {
                isReversed = false;

                // A padding stage is placed half the last stage's width plus 1 beyond its centre
                // along its right axis; a width of 10 puts it 6 units away.
                var newStage = new GameObject("padding")
                    .AddComponent<Stage>();

                newStage.EnableUniqueCamera();


                if(isReversed)
                    newStage.GameObject.WorldPosition = lastStage.GameObject.WorldPosition - lastStage.transform.right * (lastStage.StageSize.x / 2 + 1);
                else
                    newStage.GameObject.WorldPosition = lastStage.GameObject.WorldPosition + lastStage.transform.right * (lastStage.StageSize.x / 2 + 1);

                newStage.StageSize = new Vector2(3, 1);
                newStage.SetAllChildrenActive(false);

                // The current stage's children are hidden here without the generator's mask,
                // unlike in the other moves.
                currentStage.SetAllChildrenActive(false);

                // Moves along the camera's right axis at 1.2 times the movement speed until within
                // 2 units of the padding stage in x. SetStage is never called, so currentStage
                // stays unchanged.
                while (Mathf.Abs((isReversed ? -1 : 1) * (GameObject.WorldPosition.x - (newStage.GameObject.WorldPosition.x))) > 1 + 1f)
                {
                    transform.Translate(transform.right * Time.DeltaTime * cameraMovementSpeed*1.2f);
                    yield return null;
                }
			}
                
            State.StartCoroutine(MovementCoroutine());
        }

        public override void OnUpdate()
        {
            Vector3 newPos;
            if(followedTile == null)
            {
                return;
            }
            if(horizontalFollowLock)
            {
                // The lerp still runs in all three axes, and the line after it restores x.
                newPos = Vector3.Lerp(GameObject.WorldPosition, followedTile.GameObject.WorldPosition + positionOffset,
                    cameraFollowSpeed * Time.DeltaTime);
                newPos.x = GameObject.WorldPosition.x;
            }
            else
            {
                // Example with min 2 and max 6, so maxDiff is 4: a distance of 5 gives multiplier
                // 3; a distance of 10 is capped at 4; a distance of 1 returns early with no move.
                var distance = Vector3.Distance(GameObject.WorldPosition,
                    followedTile.GameObject.WorldPosition + positionOffset);

                var cameraSpeedMultiplier = distance - targetMinFollowDistance;

                if(cameraSpeedMultiplier < 0)
                {
                    return;
                }

                var maxDiff = targetMaxFollowDistance - targetMinFollowDistance;

                if(cameraSpeedMultiplier > maxDiff)
                {
                    cameraSpeedMultiplier = maxDiff;
                }

                if(maxDiff > cameraSpeedMultiplier)
                {
                    var relativeNumber = cameraSpeedMultiplier / maxDiff;

                    cameraSpeedMultiplier = relativeNumber * maxDiff;
                }

                // The lerp factor grows with distance up to the cap, so a far target is approached
                // faster.
                newPos =
                    Vector3.Lerp(GameObject.WorldPosition, followedTile.GameObject.WorldPosition + positionOffset,
                        cameraFollowSpeed * cameraSpeedMultiplier * Time.DeltaTime);
            }

            SetNewWorldPosition(newPos);
        }

        /// <summary>
        /// Keeps the level, measured relative to the current stage's camera, at the same offset
        /// from the new camera position.
        /// </summary>
        private void SetNewWorldPosition(Vector3 worldPos)
        {
            GameObject.WorldPosition = worldPos;
            UniqueCamera.transform.position = worldPos;
            
            var currentCameraToLevelTransformOffset = leveledgeMeshGenerator.LevelPosition - currentStage.UniqueCamera.transform.position;
            
            var newLevelTransformPosition = worldPos + currentCameraToLevelTransformOffset;
            
            // The shift computed here is applied to the glow transform as well, so the glow moves
            // by the same delta as the level.
            var distanceMoved = newLevelTransformPosition - leveledgeMeshGenerator.LevelPosition;

            leveledgeMeshGenerator.LevelPosition = newLevelTransformPosition;
            
            leveledgeMeshGenerator.LevelEdgeGlowWorldTransform.position += distanceMoved;
        }

        private void SearchAndFollowTile(string tileTag, Action OnCameraMoveComplete = null)
        {
            IEnumerator SearchAndFollow()
            {
                // The tile is searched for in the parent Level by tag each time this is called,
                // with no caching.
                var tileToFollow = GameObject
                    .GetComponentInParent<Level>()
                    .FindTileWithTag(tileTag);
                
                // A missing tile is logged, and the callback is still invoked below, so callers
                // never wait forever.
                if(tileToFollow == null)
                {
                    Log.Warning(
                        $"Tag to follow was not set for stage object {currentStage.GameObject.Name}, or a tile with that tag could not be found.");
                }
                else
                {
                    // Waits frame by frame until the tile has a followed object. If the tile is
                    // disabled meanwhile, the callback fires and no follow starts.
                    while (tileToFollow.FollowedObject == null)
                    {
                        if(!tileToFollow.enabled)
                        {
                            OnCameraMoveComplete?.Invoke();
                            yield break;
                        }

                        yield return null;
                    }

                    // With the showcase flag set and no callback, the tile is found but not
                    // followed.
                    if(startShowcaseUnderLevel && OnCameraMoveComplete == null)
                    {
                        yield break;
                    }

                    // From here on OnUpdate moves the camera toward this tile every frame.
                    FollowedTile = tileToFollow;
                }

                OnCameraMoveComplete?.Invoke();
            }
            
            State.StartCoroutine(SearchAndFollow());
        }
    }
}
