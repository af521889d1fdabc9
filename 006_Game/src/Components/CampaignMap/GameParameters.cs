
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The game configuration's tweakable values by name.
    /// </summary>
    public static class GameParameters
    {
        /// <summary>
        /// 0 when the game has no configuration or the value is not set.
        /// </summary>
        public static float GetFloat(string name)
        {
            return Find.First<AllConfigurations>()?.GetConfiguration(ConfigType.Game).Parameters.GetParameterAsFloat(name) ?? 0;
        }
    }
}
