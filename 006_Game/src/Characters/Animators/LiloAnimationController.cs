/*
 * Runs a dance skill, but only for clusters cast from a tap. It places the broadcaster's anchor
 * and target objects around the epicenter. It then spawns one traversal object per tile that
 * follows a per-tile copy of DisplacementCurve, and activates each tile when its object's timer
 * ends. Farther tiles get longer durations and later Dance triggers. maxDuration schedules MoveTo
 * and the broadcaster's closing cast. The "dance" animator event resizes the controller carried in
 * the event's Intent.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using System.Linq;
using Params = Game.Helpers.TweenParams;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Lilo", false)]
    public class LiloAnimationController : CharacterAnimationController
    {
        public Curve DisplacementCurve { set; private get; }

        public int DanceSteps { set; private get; }

        public float DanceSpeed { set; private get; }

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            // Non-tap clusters return before the base handler, so they get no animation event, no
            // base behaviour and no tile activation here.
            if (cluster.IsCastFromTap == false)
                return;

            TriggerAnimationEvent(cluster.Column + "_" + cluster.Row);
            base.OnSkillClusterActivated(cluster);

            // a flips vertical offsets: -1 for a north row, 1 otherwise.
            float a = cluster.CardinalRow == CardinalPoint.NORTH ? -1 : 1;
            SetTargets(cluster);
            int tilesNo = cluster.TilesInCluster.Count();
            // Worked example: with DanceSpeed 1, DanceSteps 4 and 3 tiles, this is 1 + 5 * 4 * 2 *
            // 0.005 = 1.2.
            float maxDuration = DanceSpeed + (DanceSteps + 1) * DanceSteps * (tilesNo - 1) * 0.005f;
            foreach (var tile in cluster.TilesInCluster)
            {
                // Each point keeps its z. The row offset is (cluster row - tile row) * 49; x
                // shifts by -a times that offset only when it is <= 0, and y is replaced with -a *
                // (|row difference| * 49 + 1.5). Example: a = 1, cluster row 2 and tile row 3 give
                // an offset of -49, so x becomes x + 49 and y becomes -50.5.
                Curve curve = new Curve
                {
                    Closed = DisplacementCurve.Closed,
                    Values =
                            (from position in DisplacementCurve.Values
                             select new Vector3(position.x - a * (((cluster.Row - tile.Rows[0]) * 49f) <= 0 ? ((cluster.Row - tile.Rows[0]) * 49f) : 0),
                             -a * (System.Math.Abs(cluster.Row - tile.Rows[0]) * 49 + 1.5f),
                             position.z)).ToArray()
                };

                var obj = this.GameObject.Instantiate(GameObject.Traversal);
                // The path starts at the epicenter plus the first curve point, so the curve is
                // placed relative to the epicenter.
                obj.WorldPosition = cluster.Epicenter.State.TileRoot.WorldPosition + curve.Values[0];
                obj.IsActive = true;
                // A tile at distance 1 takes exactly DanceSpeed; each further step adds DanceSteps
                // * 0.005.
                obj.Tween(new Binding<Vector3>(() => obj.WorldPosition, value => obj.WorldPosition = value, () => Params.Point3.Path(curve).Time(DanceSpeed + (tile.StateAwareDistanceToEpicenter - 1) * DanceSteps * 0.005f)));
                // A tile at distance 1 triggers Dance with a delay of 0.
                obj.Delayer.Set((tile.StateAwareDistanceToEpicenter - 1) * DanceSpeed * 70, Dance);
                // Uses the same duration expression as the path above before activating the tile.
                obj.Begin(DanceSpeed + (tile.StateAwareDistanceToEpicenter - 1) * DanceSteps * 0.005f, 1, 1, null, (time) => tile.State.OnActivate(), null);
            }
            this.GameObject.Delayer.Set(maxDuration * 70, MoveTo);
            var captainPlanet = GetSkillBroadcaster<CaptainPlanetController>();
            // ActionSkillOver receives the same 1.25 * maxDuration used as the cast length.
            captainPlanet.BeginAnimationCast(maxDuration * 1.25f, null, null, () => ActionSkillOver(maxDuration * 1.25f));
        }

        private void Dance()
        {
            TriggerAnimationEventStatus("dance");
        }

        private void MoveTo()
        {
            TransitionToElement(null, 0.0f, 0.1f);
        }

        private void SetTargets(Cluster cluster)
        {
            float a = cluster.CardinalRow == CardinalPoint.NORTH ? -1 : 1;

            // Uses the same scaling as the curve: the largest row distance * 49 + 1.5. For
            // example, a largest distance of 2 gives 99.5.
            var targetX = cluster.TilesInCluster.ToList().Max(s => System.Math.Abs(cluster.Row - s.Rows[0])) * 49 + 1.5f;
            var targetY = 2.5f;
            var state = GetSkillBroadcaster<CaptainPlanetController>();
            // The is-test is false for null, so nothing is positioned when no broadcaster is
            // returned.
            if (state is CaptainPlanetController)
            {
                (state as CaptainPlanetController).EpicenterAnchor.WorldPosition = this.GameObject.WorldPosition + new Vector3(a * targetX, -a * targetY, 0f);
                (state as CaptainPlanetController).CenterTarget.LocalPosition = new Vector3(0f, 0f, -targetY * 0.78f);
                GameObject anchorChild = state.GameObject.Find("Anchor0");
                GameObject targetInteriorChild = state.GameObject.Find("TargetInterior");
                anchorChild.WorldPosition = (state as CaptainPlanetController).EpicenterAnchor.WorldPosition;
                targetInteriorChild.WorldPosition = cluster.Epicenter.State.TileRoot.WorldPosition + new Vector3(0f, 0f, 30f);
                // TargetInterior gets its world position before it is reparented under Anchor0.
                targetInteriorChild.Parent = anchorChild;
                // The callback is used only for its side effect, which moves objects named
                // TargetOnTile; it always returns false.
                state.GameObject.FindUIRecursive(obj =>
                {
                    if (obj.Name == "TargetOnTile")
                        obj.WorldPosition = cluster.Epicenter.State.TileRoot.WorldPosition + new Vector3(0f, 0f, 30f);
                    return false;
                });
                GameObject anchorTileChild = state.GameObject.Find("AnchorTileTarget");
                anchorTileChild.WorldPosition = cluster.Epicenter.State.TileRoot.WorldPosition + new Vector3(0f, 0f, 35f);
            }
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                case "dance":
                    (e.Intent as CaptainPlanetController).SetSize(0.6f);
                    break;
                // Only events other than "dance" reach the base handler.
                default:
                    base.Animator_EventHandlers(sender, e);
                    break;
            }
        }
    }

}
