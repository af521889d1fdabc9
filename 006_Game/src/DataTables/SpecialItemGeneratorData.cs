/*
 * Describes one special item generator through write-only settings: an item id, a generation order
 * and rule, a ball range, and an on-board count range. It also registers a CRM table component for
 * these settings. The component adds no refresh handling of its own, and fast-access writes go
 * straight to the inherited SetFastValue.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.CaptainPlanet;

namespace Game.DataTables
{
    /// <summary>
    /// Setters store values with no checks, so a MinBall above MaxBall, or a MinOnBoard above
    /// MaxOnBoard, is kept as given.
    /// </summary>
    public class SpecialItemGeneratorData
    {
        #region Properties
        /// <summary>
        /// Until set, the numbers are 0, the id is null and the enums hold their default value.
        /// </summary>
        private ItemGenerationOrder generationOrder;
        private string itemID;
        private int    minball;
        private int    maxball;
        private ItemGenerationRule generationRule;
        private int minOnBoard;
        private int maxOnBoard;

        public ItemGenerationOrder GenerationOrder
        {
            set { generationOrder = value; }
        }

        public string ItemID
        {
            set { itemID = value; }
        }

        public int MinBall
        {
            set { minball = value; }
        }

        public int MaxBall
        {
            set { maxball = value; }
        }

        public ItemGenerationRule GenerationRule
        {
            set { generationRule = value; }
        }

        public int MinOnBoard
        {
            set { minOnBoard = value; }
        }

        public int MaxOnBoard
        {
            set { maxOnBoard = value; }
        }
        #endregion
    }

    [Ixtarex.Engine.Component("DataTables/SpecialItemGeneratorData",true)]
    public class SpecialItemGeneratorDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        #region Methods
        private void Validate(IReadOnlyList<SpecialItemGeneratorData> data)
        {
        }
        #endregion

        #region Fast Access

        [FastToken(-1776824082, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The explicit interface method cannot be called by simple name, so this call resolves
            // to the inherited SetFastValue.
            SetFastValue(token, level, value);
        }
        #endregion
    }
}
