/*
 * Base type for redirection objects; it declares no members beyond a parameterless constructor.
 */
namespace UserInterface.Redirections
{
    public class Redirection
    {
        //--------------------------------------------------------------------------------
        public Redirection()
        {
        }
    }
}
