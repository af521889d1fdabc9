using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A game object seen as an entity of its scene: its components by type, and the scene.
    /// </summary>
    public class Entity
    {
        public Entity(GameObject gameObject)
        {
            GameObject = gameObject;
        }

        public GameObject GameObject { get; }

        public EntityScene Scene => new EntityScene(GameObject.World);

        public List<T> GetComponentsByType<T>() where T : class => GameObject.GetComponents<T>().ToList();

        public T AttachComponent<T>() where T : Component => GameObject.AddComponent<T>();
    }
}
