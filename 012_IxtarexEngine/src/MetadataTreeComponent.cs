namespace Ixtarex.Engine
{
    /// <summary>
    /// The tree of scene nodes that a model was loaded with, on the model's game object. Its root
    /// shows or hides the whole model (the LOD component hides the lods it doesn't show).
    /// </summary>
    [Component("Graphics/Metadata Tree", false)]
    public class MetadataTreeComponent : Component
    {
        public Node Root { get; } = new Node();

        public class Node
        {
            public bool Visible { get; set; } = true;
        }
    }
}
