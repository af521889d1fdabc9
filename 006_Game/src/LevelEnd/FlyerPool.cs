using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the flyers of the level-end dispenser: objects of its world, named after the
    /// dispenser's flyer template.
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
            return new GameObject(world, DispenserLogic.Instance.FlyerTemplateName);
        }
    }
}
