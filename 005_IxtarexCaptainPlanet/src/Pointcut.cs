/*
 * Publishes gameplay and app-lifecycle events to whoever subscribes to a single static event. Each
 * public reporting method builds a fresh JObject holding a UTC Unix timestamp in seconds and, for
 * all but Pause, a nested "data" object of its arguments. It then hands that object, with a fixed
 * event name, to HandlePointcut. HandlePointcut raises the private pointcutTriggered delegate,
 * which the OnPointcutTriggered accessors manage. All state is that one static delegate, and
 * reports made before any handler subscribes are dropped.
 */
namespace Ixtarex.CaptainPlanet {
    using System;
    using System.Runtime.CompilerServices;

    using Newtonsoft.Json.Linq;

    public class Pointcut {
        /// <summary>
        /// Custom accessors keep subscribers in the private pointcutTriggered delegate, so adding
        /// can check for duplicates first.
        /// </summary>
        public static event Action<string, JObject> OnPointcutTriggered {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add {
                // A handler already in the invocation list is ignored, so subscribing twice still
                // yields one call per event; Array.IndexOf uses delegate equality, meaning the
                // same method on the same target.
                if (pointcutTriggered == null ||
                    Array.IndexOf(pointcutTriggered.GetInvocationList(), value) < 0)
                    pointcutTriggered += value;
            }

            // Delegate subtraction drops the matching entry; an unknown handler leaves the list
            // unchanged, and removing the last one sets the field back to null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => pointcutTriggered -= value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Launch(bool isFirstTime, bool isResumed = false) {
            JObject obj = new JObject();
            // Seconds since the Unix epoch, measured from UtcNow; the Int32 cast truncates the
            // double TotalSeconds, so 100.9 seconds after the epoch becomes 100.
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            // Launch is the only method that puts is_first_time at the top level;
            // UnlockAchievement nests its own is_first_time inside data, so handlers must look in
            // different places.
            obj.Add("is_first_time", isFirstTime);
            // resumed defaults to false, so callers reporting a return from background must pass
            // isResumed explicitly.
            obj.Add("data", new JObject() {
                { "resumed", isResumed }
            });

            HandlePointcut("Launch", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Purchase(string item, int quantity, bool isIAP) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "item", item},
                { "quantity", quantity },
                { "is_iap", isIAP }
            });

            HandlePointcut("Purchase", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LevelUp(int level) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "level", level }
            });

            HandlePointcut("LevelUp", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartMission(string mission) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "mission", mission }
            });

            HandlePointcut("StartMission", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CompleteMission(string mission, bool success) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "mission", mission },
                { "success", success }
            });

            HandlePointcut("CompleteMission", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AbortMission(string mission) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "mission", mission }
            });

            HandlePointcut("AbortMission", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Pause() {
            // Pause adds no data object, so a handler reading payload["data"] gets null for this
            // event.
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);

            HandlePointcut("Pause", obj);
        }

        /// <summary>
        /// isFirstTime defaults to true here, unlike Launch where the flag is required, and it is
        /// stored inside data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnlockAchievement(string trophy, bool isFirstTime = true) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "trophy", trophy },
                { "is_first_time", isFirstTime }
            });

            HandlePointcut("UnlockAchievement", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnterSection(string section) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "section", section }
            });

            HandlePointcut("EnterSection", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunOutOfResource(string resource) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "resource", resource }
            });

            HandlePointcut("RunOutOfResource", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExitSection(string section) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "section", section }
            });

            HandlePointcut("ExitSection", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnlockMission(string mission) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "mission", mission }
            });

            HandlePointcut("UnlockMission", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SkipMission(string mission) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "mission", mission }
            });

            HandlePointcut("SkipMission", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClosePopUp(string popupID) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            // Payload keys use snake_case whatever the parameter is called, so popupID becomes
            // popup_id.
            obj.Add("data", new JObject() {
                { "popup_id", popupID }
            });

            HandlePointcut("ClosePopUp", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void NotEnoughResource(string resource, string itemToBuy) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "resource", resource },
                { "item_to_buy", itemToBuy }
            });

            HandlePointcut("NotEnoughResource", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ItemAcquired(string item) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "item", item }
            });

            HandlePointcut("ItemAcquired", obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ItemUsed(string item) {
            JObject obj = new JObject();
            obj.Add("timestamp", (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            obj.Add("data", new JObject() {
                { "item", item }
            });

            HandlePointcut("ItemUsed", obj);
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread in subscription order, and all of them
        /// receive the same JObject instance, so one handler's edits are visible to later ones. An
        /// exception from a handler propagates to the reporting method and skips the handlers after
        /// it. The null-conditional call makes an event with no subscribers a no-op.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandlePointcut(string location, JObject data) {
            pointcutTriggered?.Invoke(location, data);
        }

        /// <summary>
        /// Backing delegate for OnPointcutTriggered; null whenever no handler is subscribed.
        /// </summary>
        private static Action<string, JObject> pointcutTriggered;
    }
}
