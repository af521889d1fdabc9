using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The coin count shown over a POI.
    /// </summary>
    public class CoinCounter : Component
    {
        public int Value { get; private set; }

        public void SetValue(int value)
        {
            Value = value;
        }
    }
}
