/*
 * Applies localization overrides from the "extra-localizations" table to string tables as they
 * load. Start subscribes OverrideLocalization to the formatter's StringTableChanged event and
 * schedules the load through Timeline.Delayed; Stop drops the tables and unsubscribes. Each change
 * event copies the rows for that table's language into its StringMap. A change that arrives before
 * the delayed load applies nothing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.DataTables
{
    [Component("DataTables/LocalizationOverrideDataTable", true)]
    public class LocalizationOverrideDataTable : TableComponent
    {
        private List<JsonTable<LocOverride>> Tables { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            Reload();
            Formatter?.StringTableChanged += OverrideLocalization;
        }

        public override void OnStop()
        {
            base.OnStop();
            Tables = null;
            Formatter?.StringTableChanged -= OverrideLocalization;
        }

        /// <summary>
        /// The game definition's string tables, which the overrides apply to as each is loaded.
        /// </summary>
        private static LocalizationFormatterComponent Formatter => GameApplication.Instance?.GameDefinition?.GetComponent<LocalizationFormatterComponent>();

        public void Reload()
        {
            Timeline.Delayed(() => {
                Tables = LoadTables<LocOverride>("extra-localizations");
            });
        }

        protected override void OnTableRefreshed()
        {
            Reload();
        }

        private void OverrideLocalization(LanguageInfo lang, StringTable table)
        {
            if (Tables == null)
                return;

            foreach (JsonTable<LocOverride> jsonTable in Tables)
            {
                // Compares against the uppercased two-letter code, so a row's Language must be
                // uppercase: "DE" matches German, "de" never does.
                List<LocOverride> locOverrides = jsonTable.Values.Where(o => o.Language == lang.TwoLetterCode.ToUpper()).ToList();

                if (locOverrides.Count == 0)
                    continue;
                
                foreach (LocOverride locOverride in locOverrides)
                {
                    AddOrUpdate(table.StringMap, locOverride);
                }
            }
        }

        private void AddOrUpdate(Dictionary<string, string> stringMap, LocOverride locOverride)
        {
            // The indexer adds a missing id or replaces existing text; when the same StringId
            // appears in several rows or tables, the last one applied wins.
            stringMap[locOverride.StringId] = locOverride.Text;
        }

        public class LocOverride
        {
            public string StringId { set; internal get; }

            public string Language { set; internal get; }

            public string Text { set; internal get; }
        }
    }
}
