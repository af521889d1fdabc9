/*
 * A separate type for the up step's ScaleSettings, adding no members.
 */
using Game.Transitions;

namespace Game.BoardEffects
{
    public class ScaleUpSettings : ScaleSettings
    {
    }
}
