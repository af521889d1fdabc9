namespace Ixtarex.Engine
{
    /// <summary>
    /// A range whose bounds are set without knowing their type, as a template or an inspector does.
    /// </summary>
    public interface IRange
    {
        object Min { set; }
        object Max { set; }
    }
}
