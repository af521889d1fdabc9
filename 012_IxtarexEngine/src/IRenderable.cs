namespace Ixtarex.Engine
{
    /// <summary>
    /// Something drawn with a material that it can load again (after a setting its material
    /// depends on has changed).
    /// </summary>
    public interface IRenderable
    {
        void ReloadMaterial();
    }
}
