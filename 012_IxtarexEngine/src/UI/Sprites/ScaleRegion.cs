namespace Ixtarex.Engine.UI.Sprites
{
    /// <summary>
    /// A region along which a drawing sprite is scaled, by its zoom.
    /// </summary>
    public class ScaleRegion
    {
        public float Zoom { get; set; }
    }
}
