/*
 * Declares the row shapes for tile-connection and powerup config, and a table component that holds
 * them as lists and string-keyed dictionaries. Six row types pair a string Id with a list of
 * strings and derive from GenericElement<string>; these are the ones the table keeps in
 * Dictionary<string, …> properties. PowerupCombo and ChainLengthReward have no single Id and sit
 * in lists instead. On each table refresh, OnTableRefreshed reads the PowerupCombos list and only
 * then publishes the component as the static Instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    /// <summary>
    /// One row: an Id and the strings in CanConnectWith. The table keeps these rows in
    /// TileConnections, keyed by string.
    /// </summary>
    public class TileConnection : GenericElement<string>
    {
        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<string> CanConnectWith { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    public partial class PowerupCombo
    {
        /// <summary>
        /// A combo lists several Ids rather than one key, so the table holds combos in the
        /// PowerupCombos list, not in a dictionary.
        /// </summary>
        public List<string> Ids { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Result { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string ComboSFX { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The combo's effect, and the ones over buckets of up to 4 and up to 9 of its tiles.
        /// </summary>
        public string vfxToSpawn { get; set; }
        public string midVfx { get; set; }
        public string bigVfx { get; set; }
    }

    public class ChainLengthReward
    {
        /// <summary>
        /// Reads and writes go through the private Pint property. Implicit conversions turn the int
        /// into a Pint on set and back into an int on get.
        /// </summary>
        public int ChainLength { get { return private_ChainLength; } [MethodImpl(MethodImplOptions.NoInlining)] set { private_ChainLength = value; } }
        /// <summary>
        /// Kept private, so callers outside the class only ever see ChainLength as a plain int.
        /// </summary>
        private Pint private_ChainLength { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Reward { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    public class SensitiveItemAffection : GenericElement<string>
    {
        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public List<string> AffectedBy { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

   public class SpawnerCalculatorTags : GenericElement<string>
   {
       public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
       public List<string> Tags { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
   }

   public class TileCollectionTags : GenericElement<string>
   {
       public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
       public List<string> Tags { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
       /// <summary>
       /// The only row type here that carries a number besides its Id and Tags.
       /// </summary>
       public int NumForWin { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
   }

   public class TargetSeekerTags : GenericElement<string>
   {
       public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
       public List<string> Tags { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
   }

   public class TargetSeekerGroupTags : GenericElement<string>
   {
       public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
       public List<string> Tags { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
   }

    [Component("DataTables/TileConnectionDataTable", true)]
    public partial class TileConnectionDataTable : CrmTableComponent, IFastAccess
    {
        /// <summary>
        /// The setter is private, so only this class can replace the whole dictionary. Callers
        /// holding the reference can still add or remove its entries.
        /// </summary>
        public Dictionary<string, TileConnection> TileConnections { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Replaced with a new list read from the table on every refresh.
        /// </summary>
        public List<PowerupCombo> PowerupCombos { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public List<ChainLengthReward> ChainLengthRewardData { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, SensitiveItemAffection> SensitiveItemAffections { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, SpawnerCalculatorTags> SpawnerCalculatorTags { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, TileCollectionTags> TileCollectionTags { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, TargetSeekerTags> TargetSeekerTags { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, TargetSeekerGroupTags> TargetSeekerGroupTags { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnTableRefreshed()
        {
            // The key is the literal "PowerupCombos" produced by nameof, so renaming this property
            // also changes which table value is read.
            PowerupCombos = TryGetValue<List<PowerupCombo>>(nameof(PowerupCombos));
            // Set after PowerupCombos, so code that reaches the table through Instance finds the
            // combos already assigned.
            Instance = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Validate()
        {
        }

        /// <summary>
        /// The table last refreshed; null until a refresh completes.
        /// </summary>
        public static TileConnectionDataTable Instance { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TileConnectionDataTable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        /// <summary>
        /// Static, so one map is shared by every instance of this table.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
