/*
 * Read-only notification settings paired with a NativeNotificationSystem. The properties are
 * getter-only with no initializer, so they keep default values: false and each enum's default.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    class NativeNotificationSystemContext : INotificationSystemContext
    {
        NativeNotificationSystem System;

        public NativeNotificationSystemContext(NativeNotificationSystem system)
        {
            System = system;
        }

        public bool IconBadgeAvailable
        {
            get ;
        }
        public NotificationKeyFormat KeyFormat
        {
            get ;
        }
        public NotificationEndpointFormat EndpointFormat
        {
            get ;
        }
    }
}
