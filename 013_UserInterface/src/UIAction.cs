namespace UserInterface
{
    /// <summary>
    /// What a message sent to a menu asks it to do; SendMessageEx calls the receiver's method of
    /// that name.
    /// </summary>
    public enum UIAction
    {
        UpdateMenu,
        PopulateForm,
        SetupButton,
    }
}
