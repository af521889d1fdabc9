/*
 * Editor component, registered as "BrowsableDatabase", that loads a Database from a chosen
 * spreadsheet path and relays that database's TableLoaded event to an overridable handler. Setting
 * DatabasePath builds a new Database and swaps it in through the private Database setter. The
 * setter unsubscribes and disposes the old instance first. OnCreate subscribes the current
 * database and marks the component as created.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game.Components
{
    [Ixtarex.Engine.Component("BrowsableDatabase", true)]
    public class BrowsableDatabaseComponent : Component
    {
        private string databasePath;
        private Database database;
        private bool created;

        [FileName("Excel Sheet", "*.xls;*.xlsx;*.xlsm")]
        public string DatabasePath
        {
            set
            {
                databasePath = value;
                Database = new Database(databasePath);
            }
        }

        [System.ComponentModel.Browsable(false)]
        [TemplateIgnore(true)]
        [PassCheckSum]
        public Database Database
        {
            private set
            {
                // Unhook before disposing, so the old instance no longer calls into this
                // component.
                if (database != null) database.TableLoaded -= OnDatabaseTableLoaded;
                database?.Dispose();
                database = value;
                // Before OnCreate the handler is left off, because OnCreate attaches it; this
                // avoids a double subscription.
                if (created && database != null) database.TableLoaded += OnDatabaseTableLoaded;
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to react when a table finishes loading.
        /// </summary>
        protected virtual void OnDatabaseTableLoaded(object sender, EventArgs e)
        {
        }

        protected override void OnCreate()
        {
            GameUtils.EnsureComponent<DatabaseContractComponent>();
            // Expects DatabasePath to have been set already, so that a database exists to
            // subscribe to.
            database.TableLoaded += OnDatabaseTableLoaded;
            created = true;
        }

        protected override void OnDestroy()
        {
            database.TableLoaded -= OnDatabaseTableLoaded;
            created = false;
        }
    }
}
