using System;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
/// <summary>
/// One row of the item table. The template and icon fields are optional, so readers must allow them
/// to be unset.
/// </summary>
public class ItemData : GenericElement<string> {
public string Id { get; set; }
/// <summary>
/// TemplateFilename is optional, it contains the realtive path to the vss asset
/// </summary>
public string TemplateFilename { get; set; }
/// <summary>
/// MeshTemplate is optional, it contains the realtive path to the mesh template
/// </summary>
public string MeshTemplate { get; set; }
/// <summary>
/// FlyerTemplate is optional, it contains the realtive path to the flyer template
/// </summary>
public string FlyerTemplate { get; set; }
/// <summary>
/// BoardFlyerTemplate is optional, it contains the realtive path to the board flyer template
/// </summary>
public string BoardFlyerTemplate { get; set; }
/// <summary>
/// Field is used if the Item should use a different image as a requirement item reference
/// </summary>
public string RequirementIconOverride { get; set; }
public bool EnabledInEditor { get; set; }
/// <summary>
/// EnabledInSpawner is used to enable/disable the item to appear in the item spawner
/// </summary>
public bool EnabledInSpawner { get; set; }
public ItemType Type { get; set; }
/// <summary>
/// The tile type the item spawns as.
/// </summary>
public string SpawnTag { get; set; }
/// <summary>
/// How many of the item a container spawns.
/// </summary>
public int Num { get; set; }
}
}
