/*
 * Keeps trial-based level scorings in step with the player's lives. OnStart subscribes to the life
 * manager's current-lives stream, and each non-null value starts a pass over every event's scoring
 * that may take progress away. OnStop disposes that one subscription.
 */
using Game.Components;
using Game.SocialEvents.Scoring;
using Ixtarex.Engine;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent
{
    [ComponentSystemAttribute(ComponentSystemCreationMode.Automatic)]
    public class LevelChallengeLifeRefill : Component
    {
        private IDisposable disposables;
        private SEMComponent SEMComponent { [MethodImpl(MethodImplOptions.NoInlining)] get => GetComponent<SEMComponent>()!; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            var lifeManager = Find.First<LifeManager>();
            disposables = lifeManager.CurrentLives.Subscribe(l => {
                if(l != null)
                {
                    SEMComponent.AllEvents.Select(e => e.Scoring).OfType<TrialBasedLevelCompleteScoring>().ForEach(s => {
                        // Progress is lost only when all four checks hold, tested left to right:
                        // assigned level above 1, at least one life, a trial exists for the
                        // previous level, and that level's send-ahead check is false. For example,
                        // AssignedLevel 1 stops before TrialSource is touched.
                        if(s.AssignedLevel > 1
                        && l.Lives > 0
                        && s.TrialSource.TryGetTrial(s.AssignedLevel - 1, out _)
                        && !s.TrialSendAhead(s.AssignedLevel - 1))
                        {
                            s.LoseProgress();
                        }
                    });
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop() => disposables?.Dispose();
    }
}
