using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The scene of an entity: its camera (on the world's root) and the host's input manager. The
    /// scene is its own host (OS) here.
    /// </summary>
    public class EntityScene
    {
        private readonly World world;

        public EntityScene(World world)
        {
            this.world = world;
        }

        public EntityScene OS => this;

        public InputManager InputManager => InputManager.Instance;

        public SceneCamera Camera => world.Root.GetComponent<SceneCamera>() ?? world.Root.AddComponent<SceneCamera>();
    }
}
