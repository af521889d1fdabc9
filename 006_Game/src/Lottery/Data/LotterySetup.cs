/*
 * A lottery wheel's setup: its id and its segments, which the builder lists in the wheel table's
 * order.
 */
using System.Collections.Generic;

namespace Game.Lottery.Data
{
    public class LotterySetup
    {
        public LotterySetupId Id { get; }
        public IReadOnlyList<LotterySegment> Segments { get; }

        public LotterySetup(LotterySetupId id, IReadOnlyList<LotterySegment> segments)
        {
            Id = id;
            Segments = segments;
        }
    }
}
