using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks an attachment that moves down with its own drop: when its tile's visuals are moved,
    /// an attachment whose object carries this component keeps its place
    /// (<see cref="BoardElements.Attachment.ReceiveEvent{T}"/>).
    /// </summary>
    [Component("Scripts/EventDropDown", false)]
    public class EventDropDown : Component
    {
    }
}
