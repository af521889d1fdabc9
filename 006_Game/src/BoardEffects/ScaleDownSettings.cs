/*
 * A separate type for the down step's ScaleSettings, adding no members.
 */
using Game.Transitions;

namespace Game.BoardEffects
{
    public class ScaleDownSettings : ScaleSettings
    {
    }
}
