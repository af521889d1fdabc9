namespace Game.Scripts.Fan
{
    /// <summary>
    /// The validation of the Fan component.
    /// </summary>
    public class Validator
    {
        private readonly Fan fan;

        /// <summary>
        /// The fan reference is readonly, so it stays fixed for the validator's lifetime.
        /// </summary>
        public Validator(Fan fan)
        {
            this.fan = fan;
        }
    }
}
