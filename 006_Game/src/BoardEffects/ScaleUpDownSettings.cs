/*
 * Holds one scale-up and one scale-down setting; either stays null until set.
 */
namespace Game.BoardEffects
{
    public class ScaleUpDownSettings
    {
        public ScaleUpSettings ScaleUpSettings
        {
            get;
            set;
        }

        public ScaleDownSettings ScaleDownSettings
        {
            get;
            set;
        }
    }
}
