using Ixtarex;
using Ixtarex.Engine;
using Setting = Game.DataTables.Setting;

namespace Game.Components.Notifications.Builders {
    public class LifeBuilder : INotificationDataBuilder {
        World World { get; }
    }
}
