using Ixtarex.Engine;

namespace UserInterface
{
    /// <summary>
    /// The screens' texts by their numeric string id, in the language shown, from the string
    /// tables of the game world (as a button reads its label id); null when no table holds it.
    /// </summary>
    public static class TextDatabase
    {
        public static string getTextById(int id)
        {
            return Localization.Get(id.ToString());
        }
    }
}
