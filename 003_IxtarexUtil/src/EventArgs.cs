/*
 * Event argument types, plus a helper that updates a field by reference. The helper first raises a
 * changing event, which may cancel the change or adjust the value, and then a changed event.
 * ChangeValue checks equality with the default comparer and builds changing args whose
 * AdjustedValue starts as the new value. It calls the changing handler and stores AdjustedValue
 * unless Cancel was set; the changed handler then gets the old value and the value that was
 * stored.
 */
using System;
using System.Runtime.CompilerServices;


namespace Ixtarex.Util
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
			OldValue = oldValue;
			NewValue = newValue;
        }

		/// <summary>
		/// For a change whose old value is not known, such as a replaced reference; OldValue stays
		/// default.
		/// </summary>
		public ValueChangedEventArgs(T newValue)
		{
			NewValue = newValue;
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

    public static class ValueChanging
    {
		/// <summary>
		/// Example: current 5, new 8, and a handler that sets AdjustedValue to 7; the field stores
		/// 7, and changed gets 5 and 7. With no changing handler, 8 is stored. The equality check
		/// uses the requested value, not the adjusted one, so an adjustment back to 5 still raises
		/// changed with 5 and 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeValue<T>(ref T currentValue, T newValue, object sender = null,  ValueChangingEventHandler<T> changing = null, ValueChangedEventHandler<T> changed = null)
        {
			// An equal value is no change, and raises nothing.
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(currentValue, newValue))
				return;

			// A changing handler may cancel the change, or adjust the value that is stored.
			var changingArgs = new ValueChangingEventArgs<T>(currentValue, newValue);
			if (changing != null)
				changing(sender, changingArgs);
			if (changingArgs.Cancel)
				return;

			// Saved before the store, because currentValue is a ref and changes with the
			// assignment.
			var oldValue = currentValue;
			currentValue = changingArgs.AdjustedValue;
			if (changed != null)
				changed(sender, new ValueChangedEventArgs<T>(oldValue, currentValue));
        }
    }


    public class ValueChangingEventArgs<T> : EventArgs
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValueChangingEventArgs(T oldValue, T newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
			// A handler that leaves AdjustedValue alone lets the requested value through.
			AdjustedValue = newValue;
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
			Item = item;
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
