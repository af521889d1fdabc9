/*
 * Plain class, not a component, holding three inputs set from outside: tile collection conditions,
 * a tile connection data table and a level; only the class itself can read them.
 */
namespace Game.Scripts
{
    using System.Collections;
    using System.Collections.Generic;
    using Game.DataTables;
    using Game.Scripts.Conditions;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Logs;

    public class TileTypeRequirementCalculator
    {
        public IEnumerable<TileCollectionCondition> Conditions { private get; set; }

        public TileConnectionDataTable TileConnectionDataTable { private get; set; }

        public Level Level { private get; set; }
    }
}
