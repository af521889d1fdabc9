/*
 * Loads the level-challenge levels from this component's table on each refresh, replacing the list
 * and then raising OnRefreshed. Lookups by id return null before the first load.
 */
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Game.DataTables {
[ComponentSystem(ComponentSystemCreationMode.Game)]
public class LevelChallengeLevelDataTable : CrmTableComponent, IFastAccess {
const string tableName = "TLELevels";

public List<LevelChallengeLevelData> Levels { get; private set; }

public event EventHandler OnRefreshed;
/// <summary>
/// Stays false until a refresh assigns a non-null list.
/// </summary>
public bool IsInited => this.Levels != null;
/// <summary>
/// The level of the given id; null when the table holds none.
/// </summary>
public LevelChallengeLevelData GetLevelChallengeLevelData(string id) => this.Levels?.Find(level => level.Id == id);
protected override void OnTableRefreshed() {
	this.Levels = this.Refresh<List<LevelChallengeLevelData>, LevelChallengeLevelData>();

	// Listeners see the new list, because it is assigned before the event is raised.
	this.OnRefreshed?.Invoke(this, new EventArgs());

}
}
}
