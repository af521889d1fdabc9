
/*
 * The direction an animation runs in, as an interpolation configuration sets it.
 */
namespace Game.Components.CampaignMap
{
    public enum AnimationDirection
    {
        Forward,
        Both,
    }
}
