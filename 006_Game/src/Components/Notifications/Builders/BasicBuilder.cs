using Game.DataTables;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.Notifications.Builders {
    public class BasicBuilder : INotificationDataBuilder {
    }
}
