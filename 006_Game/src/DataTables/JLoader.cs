/*
 * Table component that declares no members beyond its base class.
 */
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.DataTables {
public class JLoader : CrmTableComponent, IFastAccess {
}
}
