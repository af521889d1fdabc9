/*
 * Ties an event to one scoring and one rewarding, each created through new() and kept as a JSON
 * property. The base SocialEvent reaches them through GetScoring and GetRewarding. Its untyped
 * progress copy is routed to the typed overload.
 */
using System.Runtime.CompilerServices;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Newtonsoft.Json;

namespace Game.SocialEvents
{
    /// <summary>
    /// With opt-in serialization, only members marked JsonProperty are written, such as Rewarding
    /// and Scoring.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class SocialEvent<TEventScoring, TEventRewarding> : SocialEvent
        where TEventScoring : EventScoring, new()
        where TEventRewarding : EventRewarding, new()
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal sealed override void CopyProgressFrom(SocialEvent other)
        {
            // The other event must be this same closed generic type, or the cast throws
            // InvalidCastException.
            CopyProgressFrom((SocialEvent<TEventScoring, TEventRewarding>)other);
        }

        [JsonProperty] public TEventRewarding Rewarding { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = new TEventRewarding();

        [JsonProperty] public TEventScoring Scoring { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = new TEventScoring();

        public sealed override EventScoring GetScoring() => Scoring;

        public sealed override EventRewarding GetRewarding() => Rewarding;
        
		/// <summary>
		/// Copies the other event's score and reward progress; an event that overrides this copies
		/// them only where it calls the base.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CopyProgressFrom(SocialEvent<TEventScoring, TEventRewarding> other)
        {
            Scoring.CopyProgress(other.Scoring);
            Rewarding.CopyProgress(other.Rewarding);
        }
    }
}
