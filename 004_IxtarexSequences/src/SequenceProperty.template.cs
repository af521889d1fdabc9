/*
 * Typed layer over SequenceProperty: ValueType reports T, and Value reads the stored value as T.
 */
namespace Ixtarex.Sequences
{
    public class SequenceProperty<T> : SequenceProperty
    {
        public override System.Type ValueType => typeof(T);

        public SequenceProperty()
        {
        }

        public SequenceProperty(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The value as T; a property with no value gives default(T).
        /// </summary>
        public new T Value
        {
            get
            {
                var value = base.Value;
                // A T is cast; null gives default(T), e.g. 0 for int; anything else goes through
                // Convert.ChangeType, so a stored "3" reads as 3.
                return value is T ? (T)value : value == null ? default(T) : (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                base.Value = value;
            }
        }

        public T ImmediateValue
        {
            set
            {
                // Ignored while the connection holds a value.
                if (Connection == null || Connection.Value == null)
                    SetImmediateValue(value);
            }
        }

        public T DefaultValue
        {
            set
            {
                SetDefaultValue(value);
            }
        }
    }
}
