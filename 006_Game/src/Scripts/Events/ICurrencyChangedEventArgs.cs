namespace Game.Scripts.Events
{
    /// <summary>
    /// The payload of a change in a currency's amount (<see cref="CurrencyChangedEventArgs"/>).
    /// </summary>
    public interface ICurrencyChangedEventArgs
    {
    }
}
