using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Makes the characters' objects, each from the template named by the character's id.
    /// </summary>
    public class CharacterFactory
    {
        public static CharacterFactory Instance { get; } = new CharacterFactory();

        public GameObject GetCharacterObject(CharacterData characterData)
        {
            return Scene.Root.CreateAsync(characterData.Id, characterData.Id).Result;
        }
    }
}
