namespace UserInterface.Components
{
    /// <summary>
    /// A clip whose look comes from a theme's content, found under a content path.
    /// </summary>
    public interface IThemable
    {
        string ContentPath { set; }
    }
}
