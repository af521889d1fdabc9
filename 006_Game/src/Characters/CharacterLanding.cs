using System;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// The spot a character lands on.
    /// </summary>
    [Component("Characters/Character Landing")]
    public class CharacterLanding : Component
    {
        /// <summary>
        /// Raised with a character's object when it lands on the top scene.
        /// </summary>
        public static event Action<GameObject> OnCharacterLandedOnTopScene;

        /// <summary>
        /// Puts the character's object on this spot.
        /// </summary>
        public void LandCharacter(GameObject characterObject)
        {
            characterObject.Parent = GameObject;
            characterObject.LocalPosition = Vector3.Zero;
        }
    }
}
