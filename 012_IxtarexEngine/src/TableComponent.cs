using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that holds one data table: a JSON file under the game's data paths that holds
	/// an array of rows, one object a row, each row naming its key in "Id". The table is read when
	/// the component starts; a derived table then turns the rows into its row types in
	/// OnTableRefreshed.
	/// </summary>
	public abstract class TableComponent : Component
	{
		private JArray rows = new JArray();

		/// <summary>
		/// The table's file, relative to the data paths (set by the component's template).
		/// </summary>
		public string FileName { get; set; }

		public override void OnStart()
		{
			base.OnStart();
			this.RefreshTable();
		}

		/// <summary>
		/// Reads the table's file again, then lets the derived table rebuild from it. A table
		/// whose file is not found has no rows.
		/// </summary>
		public void RefreshTable()
		{
			string path = this.FileName == null ? null : GameApplication.Instance?.FindSystem<FileSystemManager>()?.FindDataFile(this.FileName);
			this.rows = path == null ? new JArray() : JArray.Parse(File.ReadAllText(path));
			this.OnTableRead();
			this.OnTableRefreshed();
		}

		/// <summary>
		/// Called each time the table has been read, before OnTableRefreshed, whatever the derived
		/// table does there: the rows may still be changed.
		/// </summary>
		protected virtual void OnTableRead()
		{
		}

		/// <summary>
		/// Called each time the table has been read.
		/// </summary>
		protected virtual void OnTableRefreshed()
		{
		}

		/// <summary>
		/// The rows read into TElement (its settable properties are the columns) and gathered
		/// into TCollection: a list in the table's order, or a dictionary under each row's "Id"
		/// (a later row with the same id replaces the earlier one).
		/// </summary>
		protected TCollection Refresh<TCollection, TElement>() where TCollection : new()
		{
			var collection = new TCollection();
			var keyProperty = typeof(TElement).GetProperty("Key");
			foreach (JObject row in this.rows)
			{
				var element = row.ToObject<TElement>();
				JToken id = row["Id"];
				if (keyProperty != null && id != null)
					keyProperty.SetValue(element, id.ToObject(keyProperty.PropertyType));
				if (collection is IDictionary dictionary)
					dictionary[id.ToObject(typeof(TCollection).GetGenericArguments()[0])] = element;
				else
					((IList)collection).Add(element);
			}
			return collection;
		}

		/// <summary>
		/// The rows of a key-value table: each row's "Id" with its "Value" (a string, a number,
		/// a bool or null).
		/// </summary>
		protected IEnumerable<KeyValuePair<string, object>> AllRows
		{
			get
			{
				return this.rows.Cast<JObject>().Select(row => new KeyValuePair<string, object>((string)row["Id"], (row["Value"] as JValue)?.Value)).ToList();
			}
		}

		/// <summary>
		/// The "Value" of the key-value table's row whose "Id" is the key, read into T (an array or
		/// an object as well as a plain value); T's default when no row holds the key.
		/// </summary>
		public T TryGetValue<T>(string key)
		{
			JToken value = this.rows.Cast<JObject>().FirstOrDefault(row => (string)row["Id"] == key)?["Value"];
			return value == null ? default(T) : value.ToObject<T>();
		}

		/// <summary>
		/// The tables of the data folder of that name: each JSON file in it, under every data path,
		/// is one table, an array of rows read into T.
		/// </summary>
		protected List<JsonTable<T>> LoadTables<T>(string name)
		{
			var tables = new List<JsonTable<T>>();
			var fileSystem = GameApplication.Instance?.FindSystem<FileSystemManager>();
			if (fileSystem == null)
				return tables;
			foreach (var folder in fileSystem.DataPaths.Select(dataPath => System.IO.Path.Combine(dataPath, name)).Where(Directory.Exists))
				foreach (var file in Directory.GetFiles(folder, "*.json"))
					tables.Add(new JsonTable<T> { Values = JArray.Parse(File.ReadAllText(file)).ToObject<List<T>>() });
			return tables;
		}

		/// <summary>
		/// The rows as read, one object a row, in the table's order.
		/// </summary>
		protected IEnumerable<JObject> Rows => this.rows.Cast<JObject>();

		/// <summary>
		/// The table's rows as read from its file.
		/// </summary>
		protected TableLoader.Table Table { get { return new TableLoader.Table(this.rows); } }

		/// <summary>
		/// The other tables this table reaches.
		/// </summary>
		protected TableLoader.TableContext Context { get; } = new TableLoader.TableContext();
	}
}
