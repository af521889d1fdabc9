using UserInterface.Components;

namespace UserInterface.Redirections
{
    /// <summary>
    /// A redirection to a popup: pushing that popup moves the redirections on to the next one.
    /// </summary>
    public class PopUpRedirection : Redirection
    {
        public UIMenu popup;
    }
}
