/*
 * Declares TLCLifeBuilder as an implementation of the notification data builder interface.
 */
using Ixtarex;
using Ixtarex.Engine;

namespace Game.Components.Notifications.Builders {
    public class TLCLifeBuilder : INotificationDataBuilder {
    }
}
