/*
 * Row type pairing an item id with its simplified mesh template path.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
public class ItemSimplifiedMeshData : GenericElement<string> {
public string Id { get; set; }
public string SimplifiedMeshTemplate { get; set; }
}
}
