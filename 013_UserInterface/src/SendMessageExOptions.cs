namespace UserInterface
{
    /// <summary>
    /// Whether a message sent to a display object must find a method to take it.
    /// </summary>
    public enum SendMessageExOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }
}
