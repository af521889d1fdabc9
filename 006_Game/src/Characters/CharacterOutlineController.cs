using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// The outline drawn around the selected character: on while the controller is enabled.
    /// </summary>
    public class CharacterOutlineController : Component
    {
        /// <summary>
        /// The character outlined last.
        /// </summary>
        public CharacterData Character { get; private set; }

        public void EnableOutline(CharacterData character)
        {
            Character = character;
            Enabled = true;
        }

        public void DisableOutline(CharacterData character)
        {
            Character = character;
            Enabled = false;
        }
    }
}
