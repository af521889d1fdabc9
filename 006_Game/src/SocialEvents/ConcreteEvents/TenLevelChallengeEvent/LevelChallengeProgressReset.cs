/*
 * Resets trial-based scoring progress after a won level outside bonus play, or after a life is
 * lost while the continuation type is ANY_LOSE. OnStart combines both subscriptions in one
 * CompositeDisposable so that OnStop releases them together. Both paths call ResetProgress, which
 * applies the same reset to every TrialBasedLevelCompleteScoring of every event.
 */
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Ixtarex.Engine;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent
{
    [ComponentSystemAttribute(ComponentSystemCreationMode.Automatic)]
    public class LevelChallengeProgressReset : Component
    {
        private IDisposable disposables;
        private SEMComponent SEMComponent { [MethodImpl(MethodImplOptions.NoInlining)] get => GetComponent<SEMComponent>()!; }
        private LevelManager LevelManager { [MethodImpl(MethodImplOptions.NoInlining)] get => Game.Components.Find.First<LevelManager>(); }
        private Game.Components.LifeManager LifeManager { [MethodImpl(MethodImplOptions.NoInlining)] get => Game.Components.Find.First<Game.Components.LifeManager>(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            disposables = new CompositeDisposable(
                LevelManager.OnEndLevel.Subscribe(_ => {
                    // A level that ends while in bonus play does not reset progress, even on a
                    // win.
                    if(LevelManager.ContinuationType == ContinuationType.WIN && !LevelManager.IsInBonus) {
                        ResetProgress();
                    }
                }),

                LifeManager.OnLifeLoss.Subscribe(_ => {
                    if(LevelManager.ContinuationType == ContinuationType.ANY_LOSE) {
                        ResetProgress();
                    }
                }));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop() => disposables?.Dispose();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetProgress()
        {
            SEMComponent.AllEvents.Select(e => e.Scoring).OfType<TrialBasedLevelCompleteScoring>().ForEach(s => {
                // Scorings whose send-ahead check for the previous level is true are left
                // untouched, including their trial moves.
                if(!s.TrialSendAhead(s.AssignedLevel - 1)) {
                    if(s.AssignedLevel > 1) {
                        var lostProgress = 1;
                        // The amount lost depends on the trial count: 2 trials lose 12, 3 trials
                        // lose 8, and any other count keeps the default of 1. Level 1 loses
                        // nothing but still has its trials moved.
                        switch(s.TrialSource.NumberOfTrials) {
                            case 2:
                                lostProgress = 12;
                                break;
                            case 3:
                                lostProgress = 8;
                                break;
                            default:
                                break;
                        }
                        s.LoseProgress(lostProgress);
                    }
                    // Trials are moved for the gem currency's show item id. Then, for each
                    // currency whose name starts with DAILY_STREAK, the count returned by its
                    // send-ahead check is passed as the number to move.
                    s.MoveTrials(CurrencyType.GEM.ToCurrency().ValueOrThrow().ShowItemId);

                    bool CheckDailyStreak(CurrencyType c) => c.ToString().StartsWith("DAILY_STREAK");
                    CurrencyType.All.Where(CheckDailyStreak).ForEach(c => {
                        var moved = s.TrialSendAhead(1, c);
                        s.MoveTrials(c.ToCurrency().ValueOrThrow().ShowItemId, moved);
                    });
                }
            });
        }
    }
}
