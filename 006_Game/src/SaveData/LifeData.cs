using System;
using System.Collections.Generic;
using Game.DataTables;

namespace Game.SaveData
{
    /// <summary>
    /// The lives' regeneration state: the lives lost and not yet accounted for, the life type they
    /// were lost from, the queue of lives due and the times of the countdown.
    /// </summary>
    public class LifeData
    {
        public uint WasLossOccured { get; set; }

        public CurrencyType LossOccurenceDataStructureLifeType { get; set; }

        public Queue<DateTimeOffsetWrapper> Next { get; set; } = new Queue<DateTimeOffsetWrapper>();

        public TimeSpan LifeGenerationStartTime { get; set; }

        public TimeSpan RemainingBeforeGeneratingNextLife { get; set; }

        public TimeSpan TimeSinceLastLifeLost { get; set; }

        public DateTimeOffset LastUpdateTime { get; set; }

        /// <summary>
        /// The life type the state stands for.
        /// </summary>
        public CurrencyType ToCurrencyType() => LossOccurenceDataStructureLifeType;
    }
}
