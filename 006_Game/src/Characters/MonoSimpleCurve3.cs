using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// The curve a selected character moves along into its details: it holds the character's
    /// object and node while they move, and gives them back to their parents.
    /// </summary>
    public class MonoSimpleCurve3 : Component
    {
        public GameObject Item { get; set; }

        public GameObject Node { get; set; }

        public void RestoreParent(GameObject itemParent, GameObject nodeParent)
        {
            Item.Parent = itemParent;
            Node.Parent = nodeParent;
        }
    }
}
