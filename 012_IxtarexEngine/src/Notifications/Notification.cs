/*
 * Holds one received notification: its type, text, launch state, and a JSON data object from which
 * the action and schedule key are read. The internal constructor builds it from a marshalled
 * notification and parses the user data as JSON. The obsolete public constructors take the fields
 * directly. The key comes back from the data field that Scheduler writes when scheduling a local
 * notification, so a notification whose data lacks that field is anonymous. All state is set once,
 * in a constructor.
 */
using System;
using Ixtarex.Engine.Templates;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
    public class Notification
    {
        /// <summary>
        /// WARNING: DO NOT CHANGE OR REMOVE THIS LINE
        /// This is used on native side.
        /// </summary>
         
        public static readonly string ScheduleKeyField = "__scheduleKey"; //used internally by Scheduler

        /// <summary>
        /// WARNING: DO NOT CHANGE OR REMOVE THIS LINE
        /// This maps to data["action"] in userData
        /// This is the OpenUrl value sent in remote push notifications, on Android and iOS.
        /// </summary>
        public static readonly string ActionField = "action";

        readonly NotificationType _Type;
        public NotificationType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._Type;
        }

        readonly string _Message;
        public string Message
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._Message;
        }


        /// <summary>
        /// Returns the text of Data as JSON, or null when there is no data.
        /// </summary>
        [Obsolete("Use Data or DataAsString instead.")]
        public string UserData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.DataAsString;
        }


        readonly bool _wasAppLaunchedFromNotification;
        public bool WasAppLaunchedFromNotification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._wasAppLaunchedFromNotification;
        }


        readonly bool _wasInBackground;
        public bool WasInBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._wasInBackground;
        }

        /// <summary>
        /// Returns the same object as Data, not a copy.
        /// </summary>
        [Obsolete("Use Data instead.")]
        public JObject Params
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._Data;
        }

        JObject _Data;
        public JObject Data
        {
            get => this._Data;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._Data = value;
        }

        string _Key;
        public string Key
        {
            get => this._Key;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._Key = value;
        }
        /// <summary>
        /// True when no key was passed in, or when the data had no schedule key field.
        /// </summary>
        public bool IsAnonymous
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._Key == null;
        }




        string _Action;
        public string Action
        {
            get => this._Action;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => this._Action = value;
        }

        /// <summary>
        /// Serialises Data anew each time it is read.
        /// </summary>
        public string DataAsString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._Data?.ToString();
        }

        [Obsolete()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Notification(NotificationType type, string body, bool wasAppLaunchedFromNotification, bool wasInBackground, string data = null)
            : this(null, type, body, wasAppLaunchedFromNotification, wasInBackground, data)
        {
        }

        [Obsolete()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Notification(string key,NotificationType type, string body, bool wasAppLaunchedFromNotification, bool wasInBackground, string data)
            : this(key, type, body, wasAppLaunchedFromNotification, wasInBackground, data == null ? null : JObject.Parse(data))
        {
        }
        [Obsolete()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Notification(string key, NotificationType type, string body, bool wasAppLaunchedFromNotification, bool wasInBackground, JObject data=null)
        {
            // Here Key is taken as passed in, not from the data, unlike in the internal
            // constructor.
            this._Key = key;
            this._Type = type;
            this._Message = body;
            this._wasAppLaunchedFromNotification = wasAppLaunchedFromNotification;
            this._wasInBackground = wasInBackground;
            this._Data = data;
            // A data object without an action field leaves Action null.
            this._Action = (string)data?[ActionField];
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Notification(MarshalledNotification notif, INotificationSystemContext context)
        {
            this._Type = notif.Type;
            // When the marshalled notification reports no text, the message is null whatever its
            // text field holds.
            this._Message = notif.HasText ? notif.Text : null;
            this._wasAppLaunchedFromNotification = notif.WasAppLaunchedFromNotification;
            this._wasInBackground = notif.WasInBackground;
            // An empty user data string counts as no data, so Data, Key and Action all end up
            // null.
            this._Data = notif.HasUserData && !string.IsNullOrEmpty(notif.UserData) ? JObject.Parse(notif.UserData) : null;
            // A local notification carries the key it was scheduled under in its data; a remote
            // one has none and stays anonymous.
            this._Key = (string)this._Data?[ScheduleKeyField];
            this._Action = (string)this._Data?[ActionField];
        }
    }


}
