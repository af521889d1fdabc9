
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A value sent with a message, which the handler may answer through: the value it found and
    /// how long its work takes.
    /// </summary>
    public class Parameter
    {
        public object Value { get; set; }

        public float ExecutedDurationInSeconds { get; set; }

        public static Parameter Create(object value = null)
        {
            return new Parameter { Value = value };
        }
    }
}
