using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The path of a game object in the hierarchy ("Screens/LevelCompleted"). Path anchors
    /// it at a component's game object; CreateInHierarchy makes the objects along the path that are
    /// missing and gives the component T of the last one.
    /// </summary>
    public class HierarchyPath
    {
        private readonly string path;
        private readonly GameObject root;

        public HierarchyPath(string path) : this(path, null)
        {
        }

        private HierarchyPath(string path, GameObject root)
        {
            this.path = path;
            this.root = root;
        }

        public HierarchyPath Path(Component owner) => new HierarchyPath(path, owner.GameObject);

        public T CreateInHierarchy<T>() where T : Component
        {
            var parent = root;
            foreach (var name in path.Split('/'))
            {
                var child = parent.GetChild(name);
                if (child == null)
                {
                    child = new GameObject(parent.World, name);
                    parent.AddChild(child);
                }
                parent = child;
            }
            return parent.GetComponent<T>() ?? parent.AddComponent<T>();
        }
    }
}
