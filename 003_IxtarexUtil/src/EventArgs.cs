using System;
using System.Runtime.CompilerServices;


namespace Ixtarex.Util
{
    /// <summary>
    /// Both values have private setters, so handlers can only read them.
    /// </summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
        }

		public T OldValue
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public T NewValue
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
    }

    /// <summary>
    /// currentValue is passed by ref so the caller's field can be written in place; sender and both
    /// handlers are optional and default to null.
    /// </summary>
    public static class ValueChanging
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeValue<T>(ref T currentValue, T newValue, object sender = null,  ValueChangingEventHandler<T> changing = null, ValueChangedEventHandler<T> changed = null)
        {
        }
    }


    public class ValueChangingEventArgs<T> : EventArgs
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValueChangingEventArgs(T oldValue, T newValue)
		{
		}

		public T OldValue
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public T NewValue
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get; 
		}

		/// <summary>
		/// Cancel and AdjustedValue have public setters, unlike OldValue and NewValue, so handlers
		/// can answer through them.
		/// </summary>
		public bool Cancel
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public T AdjustedValue
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get; 
		}
    }



    public class ItemEventArgs<T> : EventArgs 
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ItemEventArgs(T item)
		{
		}
		public T Item
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
