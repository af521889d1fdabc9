using Game.SideProgress;

namespace Game.SocialEvents.Activities.BattlePass
{
    /// <summary>
    /// A social-event activity's battle pass, as the battle-pass data provider sets its end-check
    /// state.
    /// </summary>
    public interface IBattlePassDataProvider
    {
        void SetEventState(EventState state);
    }
}
