using Game.DataTables;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.Notifications.Builders {
    /// <summary>
    /// Both the daily scheduling and the login handler build from this each call and expect an
    /// entry with Identifier "1".
    /// </summary>
    public class DailyLoginBuilder : INotificationDataBuilder {
        const string giftID = "GiftAvailable";
    }
}
