/*
 * Level data that adds a VisualSoftTutorial value and uses time vouchers as its life currency.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
namespace Game.DataTables {
public class LevelChallengeLevelData : LevelData {
public string VisualSoftTutorial { get; set; }
public override CurrencyType LifeType => CurrencyType.TIME_VOUCHER;
}
}
