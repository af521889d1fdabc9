/*
 * Holds a static helper that takes an offset plus sleeping and waking hours.
 */
using System;

namespace Game.Components.Notifications {
    public class NotificationUtil {
        public static void OffsetNightlyHours(TimeSpan offset, int sleepingHours, int wakingHours) {
        }
    }
}
