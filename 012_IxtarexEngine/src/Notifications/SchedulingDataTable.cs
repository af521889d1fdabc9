/*
 * Loads notification rules from a table. Each row is a ScheduleDataTableItem whose cells set
 * nullable fields, and the table turns every row it adds into a ScheduleConfig in its RuleSet.
 * ToConfig fills empty cells with defaults, so each rule in the set gets a value for every column.
 * Clear empties the rows and starts a new RuleSet.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
    public class ScheduleDataTableItem : TableLoader.GenericElement<string>
    {

        private string _Id;
        public string Id
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._Id, value); }
        private string _MenuRedirection;
        public string MenuRedirection
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._MenuRedirection, value); }

        /// <summary>
        /// Nullable so that an empty cell can be told apart from a zero.
        /// </summary>
        private long? _Delay;
        public long? Delay
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._Delay, value); }
        private long? _Timeout;
        public long? Timeout
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._Timeout, value); }
        private string _LocalizedMessageId;
        public string LocalizedMessageId
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._LocalizedMessageId, value); }
        private bool? _IsMessageTimeAbsolute;
        public bool? IsMessageTimeAbsolute
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._IsMessageTimeAbsolute, value); }
        private bool? _Enabled;
        public bool? Enabled
        { [MethodImpl(MethodImplOptions.NoInlining)] set => AssignTo(out this._Enabled, value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScheduleDataTableItem()
        {
        }

        /// <summary>
        /// The schedule config of this row, under its id; a cell left empty leaves the config's
        /// default (and a row with no Enabled cell is enabled).
        /// </summary>
        public ScheduleConfig ToConfig()
        {
            // A row without an Id falls back to the element's Key. Placement and Regex aren't
            // taken from the row, so they keep their defaults.
            return new ScheduleConfig(_Id ?? Key)
            {
                MenuRedirection = _MenuRedirection,
                Delay = _Delay ?? 0,
                Timeout = _Timeout ?? 0,
                LocalizedMessageId = _LocalizedMessageId,
                IsMessageTimeAbsolute = _IsMessageTimeAbsolute ?? false,
                Enabled = _Enabled ?? true,
            };
        }
    }

    public class ScheduleDataTable<TConfig> : TableLoader.GenericTable<string, TConfig>
        where TConfig : ScheduleDataTableItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScheduleDataTable()
        {
        }

        /// <summary>
        /// The rows as the configs of a scheduler's rule set, in the order they were read.
        /// </summary>
        public RuleSet<ScheduleConfig> RuleSet { get; private set; } = new RuleSet<ScheduleConfig>();

        public override void AddElement(object element)
        {
            base.AddElement(element);
            // The element must be a TConfig, or the cast throws after the base class has already
            // added it.
            RuleSet.Add(((TConfig)element).ToConfig());
        }

        public override void Clear()
        {
            base.Clear();
            // This is a new object rather than an emptied one, so a RuleSet fetched before Clear
            // keeps the old rules.
            RuleSet = new RuleSet<ScheduleConfig>();
        }
    }

    /// <summary>
    /// A table over the base row type, for tables with no extra columns.
    /// </summary>
    public class ScheduleDataTable : ScheduleDataTable<ScheduleDataTableItem>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScheduleDataTable()
        {
        }
    }
}
