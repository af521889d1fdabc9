using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// <para>
    /// This class is used as argument type for OnValueChange event handler
    /// </para>
    /// </summary>
    public class ValueChangeEventArgs : EventArgs
    {
        private string valueID;

        private object previousValue;

        private object newValue;

        /// <summary>
        /// <para>
        /// Used internally to set value ID
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// Value ID
        /// </para>
        /// </value>
        public string ValueID
        {
            get { return valueID; }
            set { valueID = value; }
        }

        /// <summary>
        /// <para>
        /// Used internally to set previous value
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// Previous value
        /// </para>
        /// </value>
        public object PreviousValue
        {
            get { return previousValue; }
            set { previousValue = value; }
        }

        /// <summary>
        /// <para>
        /// Used internally to set new  value
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// New value
        /// </para>
        /// </value>
        public object NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        /// <summary>
        /// <para>
        /// Initializes the event argument
        /// </para>
        /// </summary>
        /// <param name="valueID">
        /// <para>
        /// Value ID
        /// </para>
        /// </param>
        /// <param name="previousValue">
        /// <para>
        /// Previous value
        /// </para>
        /// </param>
        /// <param name="newValue">
        /// <para>
        /// New value
        /// </para>
        /// </param>
        public ValueChangeEventArgs(string valueID, object previousValue, object newValue)
        {
            ValueID = valueID;
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        /// <summary>
        /// <para>
        /// Initializes the event argument
        /// </para>
        /// </summary>
        /// <param name="valueID">
        /// <para>
        /// Value ID
        /// </para>
        /// </param>
        public ValueChangeEventArgs(string valueID)
        {
            ValueID = valueID;
        }
    }

    /// <summary>
    /// Typed variant that keeps its own T fields alongside the object fields of the base class.
    /// </summary>
    public class ValueChangeEventArgs<T> : ValueChangeEventArgs
    {
        private T previousValue;

        private T newValue;

        /// <summary>
        /// <para>
        /// Used internally to set previous value
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// Previous value
        /// </para>
        /// </value>
        public new T PreviousValue
        {
            get { return previousValue; }
            set { previousValue = value; }
        }

        /// <summary>
        /// <para>
        /// Used internally to set new  value
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// New value
        /// </para>
        /// </value>
        public new T NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        /// <summary>
        /// The base constructor receives the values as object, which boxes value types. The typed
        /// setters then store them again, so both field sets start equal.
        /// </summary>
        public ValueChangeEventArgs(string valueID, T previousValue, T newValue)
            : base(valueID, previousValue, newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }
    }
}
