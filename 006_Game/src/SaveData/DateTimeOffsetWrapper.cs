using System;

namespace Game.SaveData
{
    /// <summary>
    /// A time with an amount due at it, as the lives' queue keeps them; it reads as its time.
    /// </summary>
    public class DateTimeOffsetWrapper
    {
        public DateTimeOffset DateTime { get; set; }

        public int Amount { get; set; }

        public DateTimeOffsetWrapper(DateTimeOffset dateTime, int amount)
        {
            DateTime = dateTime;
            Amount = amount;
        }

        public static implicit operator DateTimeOffset(DateTimeOffsetWrapper wrapper) => wrapper.DateTime;

        public static DateTimeOffset operator -(DateTimeOffsetWrapper wrapper, TimeSpan time) => wrapper.DateTime - time;
    }
}
