namespace Ixtarex.Engine
{
    /// <summary>
    /// The tree of scene nodes that a model was loaded with, on the model's game object. Its root's
    /// Visible says whether the whole model is to show (the LOD component clears it for the lods it
    /// doesn't show); nothing here draws or hides the model.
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
