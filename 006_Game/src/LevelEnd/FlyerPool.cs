using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the flyers of the level-end dispenser: objects of its world made from the dispenser's
    /// flyer template.
    /// </summary>
    public class FlyerPool
    {
        private readonly World world;

        public FlyerPool(World world)
        {
            this.world = world;
        }

        public GameObject Create()
        {
            return world.Root.Instantiate(DispenserLogic.Instance.FlyerTemplateName);
        }
    }
}
