/*
 * Holds the editor-set data types a spawning point reads. TileSettings pairs a tile type with a
 * spawn weight, and SpecialItemSettings describes one special item with its spawn conditions and
 * three HP flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using static Game.Scripts.GameLogic;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Spawning
{
    partial class SpawningPoint
    {
        public class TileSettings
        {
            /// <summary>
            /// Both values are write-only from outside; they are read together through
            /// WeightedType, which TileGenerator feeds to WeightedTileGenerator.
            /// </summary>
            [AllowNull(false)] public string TileType { private get; set; }
            public int Weight { private get; set; }

            public KeyValuePair<string, int> WeightedType => new KeyValuePair<string, int>(TileType, Weight);
        }

        public class SpecialItemSettings
        {
            [AllowNull(false)] public string SpecialItemType { get; set; }
            public string ContainedSpecialItem { get; set; }
            public string AttachmentItem { get; set; }

            // conditions
            public int InitialSpawnDelay { get; set; }
            public Range<int> SpawnAfterMoveAmount { get; set; }
            public Range<int> LimitAmountOnBoard { get; set; }
            public bool LimitAmountToObjective { get; set; }
            public bool HP1 { get; set; }
            public bool HP2 { get; set; }
            public bool HP3 { get; set; }

            /// <summary>
            /// Maps 1, 2 and 3 to HP1, HP2 and HP3; any other count is ignored.
            /// </summary>
            public void SetHPEnabled(int hpCount, bool enabled)
            {
                switch (hpCount)
                {
                    case 1:
                        HP1 = enabled;
                        break;
                    case 2:
                        HP2 = enabled;
                        break;
                    case 3:
                        HP3 = enabled;
                        break;
                }
            }

            /// <summary>
            /// A new array on every call, with HP1 at index 0; e.g. HP2 and HP3 set gives
            /// EnabledHPs of 2 and 3.
            /// </summary>
            public IReadOnlyList<bool> HPs => new[] { HP1, HP2, HP3 };

            /// <summary>
            /// Yields the HP level (1 to 3) of each set flag in HPs.
            /// </summary>
            public IEnumerable<int> EnabledHPs => HPs.Enumerate().Where(x => x.Value).Select(x => x.Index + 1);
        

            public bool LimitAmountToObjectiveContained { get; set; }

            public SpecialItemSettings()
            { }

            /// <summary>
            /// Copies every property, so UseItemWithHP can change a copy's HP flags and leave the
            /// source as it was.
            /// </summary>
            public SpecialItemSettings(SpecialItemSettings settings)
            {
                SpecialItemType = settings.SpecialItemType;
                ContainedSpecialItem = settings.ContainedSpecialItem;
                AttachmentItem = settings.AttachmentItem;

                // conditions
                InitialSpawnDelay = settings.InitialSpawnDelay;
                SpawnAfterMoveAmount = settings.SpawnAfterMoveAmount;
                LimitAmountOnBoard = settings.LimitAmountOnBoard;
                LimitAmountToObjective = settings.LimitAmountToObjective;
                HP1 = settings.HP1;
                HP2 = settings.HP2;
                HP3 = settings.HP3;
                LimitAmountToObjectiveContained = settings.LimitAmountToObjectiveContained;
            }
        }
    }
}
