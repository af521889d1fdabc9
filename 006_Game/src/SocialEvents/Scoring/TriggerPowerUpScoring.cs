/*
 * Scores an event by pairing successful consecutive outcomes with later power-up triggers of
 * configured tags. Each success adds one pending credit to UnaccountedScores, but only when tags
 * are configured. A trigger of a listed tag then spends one credit to add a point and sends a
 * collect-tile message. When the event manager is not running, each point is also tallied in the
 * save's CompletedEmptyEvents. Listeners are attached and detached as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Events;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;

namespace Game.SocialEvents.Scoring
{
    public class TriggerPowerUpScoring : EventScoring
    {
        private Ixtarex.Engine.World World => Ixtarex.Engine.GameApplication.Instance.World;
        private EventManager EventManager => EventManager.Instance;
        private PlayerSave PlayerSave => PlayerSave.Instance;

        [EventTuning("_tag_to_collect", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string PowerUpTypeToTrigger
        {
            get => powerUpTypeToTrigger;
            private set
            {
                powerUpTypeToTrigger = value;
                // The setting is a comma-separated list trimmed per entry, so "A, B" yields "A"
                // and "B". A null value becomes a single empty entry.
                PowerUpTypesToTrigger = (value ?? string.Empty).Split(',').Select(type => type.Trim());
            }
        }

        private string powerUpTypeToTrigger;

        public IEnumerable<string> PowerUpTypesToTrigger { get; private set; }

        /// <summary>
        /// Counts successes not yet matched by a listed trigger.
        /// </summary>
        public int UnaccountedScores { get; private set;}

        protected override void CopyProgressFrom(EventScoring eventScoring)
        {
            if (eventScoring is TriggerPowerUpScoring triggerPowerUpScoring)
            {
                // Only Score is carried over. Pending UnaccountedScores are not copied.
                Score = triggerPowerUpScoring.Score;
            }
        }

        protected override void AddGameListeners()
        {
            PlayerSave.ConsecutiveChanged += OnConsecutiveChanged;
            EventManager.OnPowerUpTriggered += OnPowerUpTriggered;
        }

        protected override void RemoveGameListeners()
        {
            // This must detach the same handlers AddGameListeners attached, or events would keep
            // firing into this instance.
            PlayerSave.ConsecutiveChanged -= OnConsecutiveChanged;
            EventManager.OnPowerUpTriggered -= OnPowerUpTriggered;
        }

        private void OnConsecutiveChanged(bool success)
        {
            // With no configured tags, no credits accrue, so triggers can never score.
            if (success && !string.IsNullOrEmpty(PowerUpTypeToTrigger))
            {
                UnaccountedScores++;
            }
        }

        private void OnPowerUpTriggered(Tile tile)
        {
            // A null tile is counted under the tag "Piñata" and scores only if that tag is listed.
            string tag = tile != null ? tile.Tag : "Piñata";
            // Each trigger spends at most one credit: two successes followed by three listed
            // triggers give two points.
            if (UnaccountedScores > 0 && PowerUpTypesToTrigger.Contains(tag))
            {
                AccountPowerupTriggeredTags(tag);
            }
        }

        private void AccountPowerupTriggeredTags(string powerupTag)
        {
            Score++;
            UnaccountedScores--;
            SendCollectTileMessage(powerupTag);
            if (!EventManager.IsRunning)
            {
                PlayerSave.CompletedEmptyEvents++;
                Log.Info($"Account PowerUp Empty Events. Completed Empty Events = {PlayerSave.CompletedEmptyEvents}");
            }
        }

        private void SendCollectTileMessage(string tag)
        {
            var message = new CollectTileMessage(GetType().Name, "#halo", tag);
            // The null-conditional skips sending when no handler is attached.
            EventManager.OnAddCollectTileMessage?.Invoke(message, true);
        }
    }
}
