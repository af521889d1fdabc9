namespace Ixtarex.Sequences
{
    public class SequenceProperty<T> : SequenceProperty
    {
        public T ImmediateValue
        {
            set
            {
                // Ignored while the connection carries a value; unconnected properties always take
                // it.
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
