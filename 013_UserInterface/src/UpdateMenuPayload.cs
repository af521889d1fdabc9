namespace UserInterface
{
    /// <summary>
    /// What the root sends with UIAction.UpdateMenu to the menus of its stack.
    /// </summary>
    public class UpdateMenuPayload
    {
        public UpdateMenuReason Reason { get; }

        public UpdateMenuPayload(UpdateMenuReason reason)
        {
            Reason = reason;
        }
    }
}
