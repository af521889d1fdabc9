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
        /// Raised with a character's object when it lands on the top scene: the event manager's
        /// event of that name.
        /// </summary>
        public static event Action<GameObject> OnCharacterLandedOnTopScene
        {
            add { EventManager.OnCharacterLandedOnTopScene += value; }
            remove { EventManager.OnCharacterLandedOnTopScene -= value; }
        }

        private static Game.Scripts.Events.EventManager EventManager => Game.Components.Find.First<Game.Scripts.Events.EventManager>();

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
