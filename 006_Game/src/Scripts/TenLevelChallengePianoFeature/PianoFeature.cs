/*
 * Moves the character between piano keys and keeps the pressed key in step with it. Play walks the
 * character from where it stands to the position at NextKeyPositionIndex and subscribes to the
 * character's jump event. On that jump the handler releases the current key, makes the next index
 * current, presses the new key and unsubscribes itself. CurrentKeyPositionIndex lives both here
 * and on PianoController, and the controller reads only its own copy. This component must
 * therefore push the index across before any press or release.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/PianoFeature")]
    public class PianoFeature : Component
    {
        [Property]
        public PianoController PianoController { private get; set; }

        [Property]
        public CharacterMovementController CharacterMovementController { private get; set; }

        [Property]
        public CharacterEventHandler CharacterEventHandler { private get; set; }

        [Property]
        public int CurrentKeyPositionIndex { private get; set; }

        [Property]
        public int NextKeyPositionIndex { private get; set; }




        public override void OnStart()
        {
            Init();
        }

        public override void OnStop()
        {
            // Removes the jump handler too, so a Play that is still waiting for its jump when the
            // object stops leaves no subscription behind.
            CharacterEventHandler.OnAnimJump -= SetNextAsCurrentKeyPosition;
        }

        #region Play part

        [Verb]
        public void Init()
        {
            // Copies the index so the controller's first press or release uses this component's
            // current key.
            PianoController.CurrentKeyPositionIndex = CurrentKeyPositionIndex;
        }

        [Verb]
        public void Play()
        {
            var characterCurrentPosition = CharacterEventHandler.Character.gameObject.transform.position;
            // NextKeyPositionIndex selects the walk target from the movement controller's world
            // positions, so it must be a valid index there.
            var pianoKeyPosition = CharacterMovementController.PositionWorldSpaces[NextKeyPositionIndex];
            CharacterMovementController.PlayWalkToNextPosition(characterCurrentPosition, pianoKeyPosition);
            // The handler removes itself after one run, so each Play reacts to exactly one jump.
            StartHandleKeysOnCharacterJump();
        }

        private void StartHandleKeysOnCharacterJump()
        {
            Log.Debug("handle key on start");
            CharacterEventHandler.OnAnimJump += SetNextAsCurrentKeyPosition;
        }

        private void StopHandleKeysOnCharacterJump()
        {
            CharacterEventHandler.OnAnimJump -= SetNextAsCurrentKeyPosition;
        }

        private void SetNextAsCurrentKeyPosition()
        {
            Log.Debug("SetNextAsCurrentKeyPosition");
            // The release comes before the index changes, so it plays the old key's up clip. For
            // example, with current 2 and next 4, the up clip 2 is played, both indices become 4,
            // and then the down clip 4 is played.
            PianoController.ReleaseCurrentKey();
            CurrentKeyPositionIndex = NextKeyPositionIndex;
            PianoController.CurrentKeyPositionIndex = CurrentKeyPositionIndex;
            Log.Debug("PressCurrentKey");
            PressCurrentPianoKey();
            StopHandleKeysOnCharacterJump();
        }

        private void InitCharacterPositions()
        {
            var currentKeyPositionIndex = CurrentKeyPositionIndex;
            var firstPosition = CharacterMovementController.PositionWorldSpaces[currentKeyPositionIndex];
            var secondPosition = CharacterMovementController.PositionWorldSpaces[NextKeyPositionIndex];
            CharacterMovementController.JumpToFirstPosition(firstPosition, secondPosition);
        }

        private void PressCurrentPianoKey()
        {
            PianoController.PressCurrentKey();
        }

        private void ReleaseCurrentPianoKey()
        {
            PianoController.ReleaseCurrentKey();
        }

        #endregion
    }
}
