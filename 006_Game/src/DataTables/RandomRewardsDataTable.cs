/*
 * Loads the lottery wheel and random booster rows of a CRM table and checks them right after each
 * refresh. Every wheel row and every booster row is range-checked on its own. Wheel rows are also
 * grouped by setup name, and within a setup the odds of its default segments plus a leading run of
 * its level segments must add up to 36 for each segment count the setup uses. All checks are
 * reported through DataTablesValidationChecks, and the data is assigned before any check runs.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.DataTables.LotteryWheel;
using Game.DataTables.RandomBooster;
using Game.Utils;
using Ixtarex.Util;

namespace Game.DataTables
{
    [Component("DataTables/RandomRewardsDataTable", false)]
    public class RandomRewardsDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        /// <summary>
        /// Each name is both the key the rows are read under and the table label in validation
        /// messages.
        /// </summary>
        private const string kLotteryWheelTableName = "LotteryWheel";
        private const string kRandomBoosterTableName = "RandomBooster";

        /// <summary>
        /// Upper bound on a setup's segment counts in every range check below, and the min/max
        /// value a setup's required non-level row must carry.
        /// </summary>
        private const int kMaxSegmentsPerSetup = 5;
        /// <summary>
        /// The total that wheel odds, and the six booster counts, must add up to.
        /// </summary>
        private const int kWheelSegmentSum = 36;

        #region Properties

        public IReadOnlyCollection<LotteryWheelData> LotteryWheelData { get; private set; }
        public IReadOnlyCollection<RandomBoosterData> RandomBoosterData { get; private set; }

        #endregion

        #region Re-load

        /// <summary>
        /// The wheel's rows and the boosters' rows are the arrays of the table's "LotteryWheel" and
        /// "RandomBooster" rows (none when the table has no such row).
        /// </summary>
        protected override void OnTableRefreshed()
        {
            LotteryWheelData = TryGetValue<List<LotteryWheelData>>(kLotteryWheelTableName) ?? new List<LotteryWheelData>();
            RandomBoosterData = TryGetValue<List<RandomBoosterData>>(kRandomBoosterTableName) ?? new List<RandomBoosterData>();
            Validate();
        }

        #endregion

        #region Validation
        private void Validate()
        {
            this.LotteryWheelData.AsIndexValue().ForEach(Validate);
            // Rows are grouped by SetupName so the odds sums are checked per setup rather than
            // over the whole table.
            this.LotteryWheelData.GroupBy(wheelData => wheelData.SetupName).ForEach(Validate);
            this.RandomBoosterData.ForEach(Validate);
        }

        private void Validate(IndexedValue<int, LotteryWheelData> indexedData)
        {
            Validate(indexedData.Index, indexedData.Value);
        }

        private void Validate(int index, LotteryWheelData data)
        {
            // Amounts may be zero but not negative.
            DataTablesValidationChecks.GreaterThanEqualTo(kLotteryWheelTableName, "Min Amount", data.MinAmount, "0", 0);
            DataTablesValidationChecks.GreaterThanEqualTo(kLotteryWheelTableName, "Max Amount", data.MaxAmount, "0", 0);

            // The two ranges meet from 3 to 5, so a row with both at 5 satisfies both.
            DataTablesValidationChecks.IsInRange(kLotteryWheelTableName, "Min Segments", data.MinSegments, 1, kMaxSegmentsPerSetup, false);
            DataTablesValidationChecks.IsInRange(kLotteryWheelTableName, "Max Segments", data.MaxSegments, 3, 5, false);

        }

        private void Validate(IGrouping<string, LotteryWheelData> setup)
        {
            var segments = setup.ToList();

            // Level rows keep table order; every sum below takes a leading run of these rows, not
            // the rows of the group being checked.
            IEnumerable<LotteryWheelData> levelSegments = segments.Where(segment => segment.ReplaceSegmentsFrom == ReplaceMethod.Level);

            // Level rows grouped by their MaxSegments; a setup with no level rows yields no
            // groups, and both sum checks here are skipped.
            IGrouping<int, LotteryWheelData>[] maxSegmentsGroup =
                levelSegments.GroupBy(segment => segment.MaxSegments)
                             .ToArray();

            //If there's only one "max segment" group, we need to validate it's sum
            if (maxSegmentsGroup.Length == 1)
            {
                // Example: default odds 10, 10 and 6 (26) with level rows of odds 4, 3, 3 and 2
                // and MaxSegments 3: Take(3) adds 4+3+3 = 10, giving 36, so the check passes.
                IEnumerable<LotteryWheelData> defaultSegments = segments.Where(segment => segment.ReplaceSegmentsFrom == ReplaceMethod.Default);
                int segmentOdds = defaultSegments.Select(wheelData => (int) wheelData.Odds)
                                                 .Concat(levelSegments.Take(maxSegmentsGroup[0].Key).Select(segment => (int)segment.Odds))
                                                 .Sum();

                // Sum of odds must be 36
                DataTablesValidationChecks.EqualTo(kLotteryWheelTableName, "Setup(MaxSegments): " + setup.Key, segmentOdds, kWheelSegmentSum);
            }
            else if (maxSegmentsGroup.Length > 1)
            {
                // Repeats the sum once per distinct MaxSegments value, each time taking that many
                // leading level rows.
                foreach (IGrouping<int, LotteryWheelData> maxSegmentsSetup in maxSegmentsGroup)
                {
                    IEnumerable<LotteryWheelData> defaultSegments = segments.Where(segment => segment.ReplaceSegmentsFrom == ReplaceMethod.Default);
                    int segmentOdds = defaultSegments.Select(wheelData => (int) wheelData.Odds)
                                                     .Concat(levelSegments.Take(maxSegmentsSetup.Key).Select(segment => (int)segment.Odds))
                                                     .Sum();

                    // Sum of odds must be 36
                    DataTablesValidationChecks.EqualTo(kLotteryWheelTableName, "Setup(MaxSegments): " + setup.Key, segmentOdds, kWheelSegmentSum);
                }
            }


            // Covers all rows, default ones included, grouped by MinSegments and then by
            // MaxSegments; each distinct maximum is checked against 36 again in the same way.
            segments.GroupBy(segment => segment.MinSegments)
                    .Select(segmentsWithSameMin => new
                                                   {
                                                       SegmentMin = segmentsWithSameMin.Key,
                                                       SegmentGroup = segmentsWithSameMin.GroupBy(segment => segment.MaxSegments)
                                                                                         .ToArray()
                                                   })
                    .ForEach(zipped =>
                             {
                                 IEnumerable<LotteryWheelData> defaultSegments = segments.Where(segment => segment.ReplaceSegmentsFrom == ReplaceMethod.Default);

                                 var check = from segmentsMaxGroup in zipped.SegmentGroup
                                             select new
                                                    {
                                                        SegmentsMax = segmentsMaxGroup.Key,
                                                        Odds = defaultSegments.Select(wheelData => (int) wheelData.Odds)
                                                                              .Concat(levelSegments.Take(segmentsMaxGroup.Key).Select(segment => (int)segment.Odds))
                                                                              .Sum()
                                                    };

                                 check.ForEach(
                                               sgmnt =>
                                               {
                                                   // Sum of odds must be 36

                                                   DataTablesValidationChecks.EqualTo(kLotteryWheelTableName, "Setup(MinSegments): " + zipped.SegmentMin + sgmnt.SegmentsMax, sgmnt.Odds,
                                                                                      kWheelSegmentSum);
                                               });
                             });

            // True when at least one row of the setup has both MinSegments and MaxSegments equal
            // to 5 and a ReplaceSegmentsFrom other than Level.
            bool noSegmentsFromDefault =
                segments.Any(zipped => zipped.MinSegments == kMaxSegmentsPerSetup && zipped.MaxSegments == kMaxSegmentsPerSetup && zipped.ReplaceSegmentsFrom != ReplaceMethod.Level);

            DataTablesValidationChecks.IsTrue("LotteryWheel", "Setup: " + setup.Key, noSegmentsFromDefault,
                                              "Has to contain a segment with min:" + kMaxSegmentsPerSetup + " and max:" + kMaxSegmentsPerSetup +
                                              " that does not have 'Replace Segments From' equal to Level");
        }

        private void Validate(RandomBoosterData data)
        {
            DataTablesValidationChecks.GreaterThanEqualTo(kRandomBoosterTableName, "Min Amount", data.MinAmount, "0", 0);
            DataTablesValidationChecks.GreaterThanEqualTo(kRandomBoosterTableName, "Max Amount", data.MaxAmount, "0", 0);

            DataTablesValidationChecks.IsInRange(kRandomBoosterTableName, "Min Segments", data.MinSegments, 1, kMaxSegmentsPerSetup, false);
            // The maximum is bounded below by the row's own minimum, so a row with minimum 4
            // accepts a maximum of only 4 or 5.
            DataTablesValidationChecks.IsInRange(kRandomBoosterTableName, "Max Segments", data.MaxSegments, data.MinSegments, kMaxSegmentsPerSetup, false);

            // Example: six counts of 6 each add up to 36 and pass.
            DataTablesValidationChecks.EqualTo(kRandomBoosterTableName, "Total Odds", data.RedBoosters + data.GreenBoosters + data.Lollipops + data.Leppers + data.Hammers + data.MultiHammers,
                                              kWheelSegmentSum);
        }
        #endregion

        #region Fast Access

        [FastToken(1937465881, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The explicit interface method cannot be called by simple name, so this call resolves
            // to the inherited SetFastValue.
            SetFastValue(token, level, value);
        }
        #endregion
    }
}
