/*
 * Holds one notification rule: its key, match pattern, timing, message id, redirection, placement
 * and an on/off switch. Every property setter goes through SetAndNotify, which stores the value
 * and raises PropertyChanged with that property's name. Key and Regex are fixed at construction;
 * the rest can change later, and each change is announced to handlers. Scheduler reads Enabled,
 * Placement, Delay, MenuRedirection, LocalizedMessageId and Key when it turns a rule into a
 * notification.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
    public class ScheduleConfig
    {
        public delegate void PropertyChangedDelegate(ScheduleConfig sender,string propName);
        /// <summary>
        /// Explicit accessors over a private field, so SetAndNotify can raise the event directly.
        /// </summary>
        public event PropertyChangedDelegate PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { propertyChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { propertyChanged -= value; }
        }

        private PropertyChangedDelegate propertyChanged;


        private string _Key;
        public string Key
        {
            get { return _Key; }
            // Set only in the constructor, so a config keeps its key for life.
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { SetAndNotify(out _Key, value); }
        }

        private string _Regex;
        public string Regex
        {
            get { return _Regex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { SetAndNotify(out _Regex, value); }
        }

        private string _MenuRedirection;
        public string MenuRedirection
        {
            get { return _MenuRedirection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _MenuRedirection, value); }
        }

        private long _Delay;
        public long Delay
        {
            get { return _Delay; }
            // Scheduler adds this to the start time as seconds, so 3600 places the notification an
            // hour after the start.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _Delay, value); }
        }

        private long _Timeout;
        public long Timeout
        {
            get { return _Timeout; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _Timeout, value); }
        }

        private string _LocalizedMessageId;
        public string LocalizedMessageId
        {
            get { return _LocalizedMessageId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _LocalizedMessageId, value); }
        }

        private SchedulingPlacement _Placement;
        public SchedulingPlacement Placement
        {
            get { return _Placement; }
            // With FromEventDate and an event date given, Scheduler counts Delay from that date;
            // otherwise it counts from the moment of scheduling.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _Placement, value); }
        }

        private bool _IsMessageTimeAbsolute;
        public bool IsMessageTimeAbsolute
        {
            get { return _IsMessageTimeAbsolute; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _IsMessageTimeAbsolute, value); }
        }

        private bool _Enabled;
        public bool Enabled
        {
            get { return _Enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetAndNotify(out _Enabled, value); }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScheduleConfig(string key, string regex = null)
        {
            // Both setters raise PropertyChanged, but no handler can be attached yet, so nobody is
            // notified.
            Key = key;
            Regex = regex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetAndNotify<T>(out T variable, T value,
            [CallerMemberName] string propCallerName = "")
        {
            variable = value;
            // Raised on every set, including one that stores the value already held.
            propertyChanged?.Invoke(this, propCallerName);
        }
    }
}
