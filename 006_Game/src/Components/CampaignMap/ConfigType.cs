
/*
 * Configuration kinds that AllConfigurations keys by; GameParameters reads the Game kind.
 */
namespace Game.Components.CampaignMap
{
    public enum ConfigType
    {
        Game,
    }
}
