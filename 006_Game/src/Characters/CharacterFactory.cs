using System.Collections.Generic;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Makes the characters' objects, one a character, and keeps each until it is removed.
    /// </summary>
    public class CharacterFactory
    {
        public static CharacterFactory Instance { get; } = new CharacterFactory();

        private readonly Dictionary<string, GameObject> characters = new Dictionary<string, GameObject>();

        /// <summary>
        /// The character's object, named after it as the selector finds it ("Character{id}Button"),
        /// in the running world; made on the first call.
        /// </summary>
        public GameObject GetCharacterObject(CharacterData characterData)
        {
            if (!characters.TryGetValue(characterData.Id, out var characterObject))
            {
                characterObject = new GameObject(GameApplication.Instance?.World, "Character" + characterData.Id + "Button");
                characters.Add(characterData.Id, characterObject);
            }
            return characterObject;
        }

        public void RemoveCharacter(CharacterData characterData)
        {
            characters.Remove(characterData.Id);
        }
    }
}
