namespace Ixtarex.Util
{
    /// <summary>
    /// Where ComponentSearchAttribute looks for components.
    /// </summary>
    public enum ComponentSearchFlags
    {
        All,
    }
}
