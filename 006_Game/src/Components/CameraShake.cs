/*
 * Plays camera shake clips on the entity's EmbeddedAnimatorComponent and triggers a phone
 * vibration. OnStart registers StartShake with game logic as its shake listener. It also
 * subscribes to LevelEndSequenceStarted and caches the animator. Once the level-end sequence
 * begins, isLevelFinished stays true, and StartShake then neither plays a clip nor vibrates.
 */
using Game.LevelEnd;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    public class CameraShake : Component , ICameraShake
    {
        /// <summary>
        /// Default playback speed for StartShake when a caller passes no timeScale.
        /// </summary>
        public const float KDefaultTimeScale = 1;

        Scripts.GameLogic gameLogic;
        Scripts.Events.EventManager eventManager;

        EmbeddedAnimatorComponent shakeAnimator;
        bool isLevelFinished;

        public override void OnStart()
        {
            gameLogic = SearchGameLogic();

            gameLogic.AddListenerOnShake( StartShake );

            // The locator returns the engine's base manager type, which is cast to the game's own
            // EventManager.
            eventManager = Common.ManagerLocator.Get<Ixtarex.Engine.Managers.EventManager>() as Scripts.Events.EventManager;
            eventManager.AddEventListener<LevelEnd.LevelEndSequence>( Scripts.Events.EventManager.EventTypes.LevelEndSequenceStarted, OnLevelEnding );

            shakeAnimator = Entity.GetComponent<EmbeddedAnimatorComponent>();
        }

        public override void OnStop()
        {
            shakeAnimator = null;
        }

        public void Shake( string clipName )
        {
            // Stopping first restarts the clip cleanly, even if a shake is already playing;
            // playback then runs at speed 1.
            shakeAnimator.Stop();
            shakeAnimator.Play( clipName, 1 );
        }

        /// <summary>
        /// Unlike Shake, this plays without stopping the current clip and uses the caller's
        /// timeScale.
        /// </summary>
        public void StartShake( string clipName , float timeScale = KDefaultTimeScale )
        {
            if ( !isLevelFinished )
            {
                shakeAnimator.Play( clipName, timeScale );
            }

            if ( !isLevelFinished )
            {
                // Fixed vibration strength of 0.5 for every shake.
                Common.ManagerLocator.Get<Vibration.VibrationManager>().VibratePower( 0.5f );
            }
        }

        public void StopShake()
        {
            shakeAnimator.Stop();
        }

        void OnLevelEnding( LevelEnd.LevelEndSequence sequence )
        {
            isLevelFinished = true;
        }

        void OnExplosion()
        {

            if ( !isLevelFinished )
            {
                Common.ManagerLocator.Get<Vibration.VibrationManager>().VibratePower( 0.5f );
            }
        }
    }
}
