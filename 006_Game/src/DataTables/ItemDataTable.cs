using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Game.DataTables {
[Component("DataTables/ItemDataTable", true)]
public class ItemDataTable : CrmTableComponent, IFastAccess {
public IReadOnlyDictionary<string, ItemData> Items { get; private set; }

public IReadOnlyDictionary<string, ItemSimplifiedMeshData> ItemSimplifiedMeshes { get; private set; }

public List<string> Tags { get; } = new List<string>();

/// <summary>
/// Built anew on every access. Duplicate tags collapse into one key, and each key maps to itself.
/// </summary>
public Dictionary<string, string> TagsDict => this.Tags.Distinct().ToDictionary(tag => tag);

/// <summary>
/// A new copy on every access, ordered by the default string comparer.
/// </summary>
public SortedDictionary<string, string> SortedTagsDict => new SortedDictionary<string, string>(this.TagsDict);

protected override void OnTableRefreshed() {
	// Copying gives Items its own dictionary, separate from the one Refresh returned.
	this.Items = new Dictionary<string, ItemData>(this.Refresh<Dictionary<string, ItemData>, ItemData>());
	this.Validate();
}

void Validate() {
	// Every refresh empties Tags.
	this.Tags.Clear();
}

/// <summary>
/// The items enabled in the item spawner, in the table's order.
/// </summary>
public List<ItemData> GetItemDataListFiltered() => this.Items.Values.Where(item => item.EnabledInSpawner).ToList();

/// <summary>
/// The tile id of an item type at a health level: the table's place of the item "type_hp"; -1
/// when the table has none.
/// </summary>
public int GetTileId(string itemType, int hp) => GetTileId(itemType + "_" + hp);

/// <summary>
/// The tile id of an item: its place in the table; -1 when the table lacks it.
/// </summary>
public int GetTileId(string itemId) => this.Items.Keys.ToList().IndexOf(itemId);
}
}
