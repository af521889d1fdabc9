namespace Game.Scripts
{
    /// <summary>
    /// The kind of session a level is attached to; an edit session ends on the edit-mode end screen.
    /// </summary>
    public enum AttachSession
    {
        Edit
    }
}
