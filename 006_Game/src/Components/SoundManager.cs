using System.Runtime.InteropServices;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.VSS;

namespace Game.Components
{
    using Ixtarex.Aspects;
    using SaveData;

    [Component("Components/SoundManager", false)]
    public class SoundManager : Component, IFastAccess
    {
        private SoundManagerSaveData cacheData;
        LocalStorageBinder<SoundManager, SoundManagerSaveData> lsb;
        private bool isLoaded = false;

        private Ixtarex.CaptainPlanet.CaptainPlanet.AudioInterruptionCallbackFunc handleAudioInterruptionCallbackFunc;
        private Ixtarex.CaptainPlanet.CaptainPlanet.OnApplicationBecomeActiveCallback handleOnBecomeActive;

        protected override void OnCreate()
        {
            // Defaults hold until saved data is bound: empty armature and sfx arrays, with music
            // and sound effects both enabled.
            this.cacheData = new SoundManagerSaveData() { armatures = new ArmatureSoundData[0], sfxs = new SfxSoundData[0], IsMusicEnabled = true, IsSfxAmbEnabled = true };

            // The delegates are kept in fields so the garbage collector cannot reclaim them while
            // native code still holds the function pointers made from them.
            handleAudioInterruptionCallbackFunc = HandleAudioInterruption;
            handleOnBecomeActive = HandleBecomeActive;

            CaptainPlanet.Instance.RegisterHandleAudioIntrruption(
                handleAudioInterruptionCallbackFunc
            );
            CaptainPlanet.Instance.RegisterOnApplicationBecomeActive(
                handleOnBecomeActive
            );
        }

        public override void OnPostStart()
        {
            LoadSoundSaveData();
            InitSoundSetting();
        }

        public void LoadSoundSaveData()
        {
            // Registering the binder makes the sound settings part of local save handling.
            lsb = new LocalStorageBinder<SoundManager, SoundManagerSaveData>(this, true);
			SaveLocalStorageManager.RegisterSaveData(lsb);
        }

        /// <summary>
        /// The sound choice kept on the device, if any, replaces the defaults and reaches the sound.
        /// </summary>
        public void InitSoundSetting()
        {
            cacheData = lsb.LoadCache() ?? cacheData;
            RefreshSoundStatus();
        }

        /// <summary>
        /// The switches reach the sound: the world's user preferences play music and effects at
        /// full volume while they are on and silence them while they are off.
        /// </summary>
        private void RefreshSoundStatus()
        {
            var preferences = World?.Root.FindComponent<UserPreferencesComponent>();
            if (preferences == null)
                return;
            preferences.MusicVolume = cacheData.IsMusicEnabled ? 1f : 0f;
            preferences.SFXVolume = cacheData.IsSfxAmbEnabled ? 1f : 0f;
        }

        /// <summary>
        /// The sound effect of the name, to be played.
        /// </summary>
        public static SoundEffect CreateSoundEffect(string name)
        {
            return new SoundEffect(name);
        }

        /// <summary>
        /// Turns the whole sound back on: the world's audio context resumes rendering.
        /// </summary>
        public void MasterOn()
        {
            var audioContext = World.Root.FindComponent<AudioContextComponent>();
            if (audioContext != null)
            {
                audioContext.ResumeAudioRendering();
            }
        }

        /// <summary>
        /// Turns the whole sound off: the world's audio context pauses its master bus.
        /// </summary>
        public void MasterOff()
        {
            var audioContext = World.Root.FindComponent<AudioContextComponent>();
            if (audioContext != null)
            {
                audioContext.PauseAudioRendering();
            }
        }

        /// <summary>
        /// The music switch of the options: kept in the sound settings and saved with them.
        /// </summary>
        public bool IsMusicEnabled
        {
            get { return cacheData.IsMusicEnabled; }
            set
            {
                cacheData.IsMusicEnabled = value;
                RefreshSoundStatus();
                lsb?.SaveCache(cacheData);
            }
        }

        /// <summary>
        /// The sound-effects and ambience switch of the options: kept in the sound settings and
        /// saved with them.
        /// </summary>
        public bool IsSfxAmbEnabled
        {
            get { return cacheData.IsSfxAmbEnabled; }
            set
            {
                cacheData.IsSfxAmbEnabled = value;
                RefreshSoundStatus();
                lsb?.SaveCache(cacheData);
            }
        }

        /// <summary>
        /// The whole sound, as the options' sound switch sees it: on while music or effects are
        /// on; switching it sets both and turns the master sound on or off.
        /// </summary>
        public bool IsAudioEnabled
        {
            get { return IsMusicEnabled || IsSfxAmbEnabled; }
            set
            {
                IsMusicEnabled = value;
                IsSfxAmbEnabled = value;
                if (value)
                    MasterOn();
                else
                    MasterOff();
            }
        }

		/// <summary>
		/// This is static because native code calls it through a function pointer. It looks up the
		/// live SoundManager and passes the event on.
		/// </summary>
		[Manhattan.MonoPInvokeCallback(typeof(CaptainPlanet.AudioInterruptionCallbackFunc))]
        private static void HandleAudioInterruption(bool isBegun , bool shouldResume)
        {
            var armObj = GameApplication.Instance.World.Root.FindComponent<SoundManager>();
            // If no SoundManager exists, the interruption is ignored.
            if (armObj != null)
            {
                armObj.OnAudioInterrupted(isBegun, shouldResume);
            }
        }

        [Manhattan.MonoPInvokeCallback(typeof(CaptainPlanet.OnApplicationBecomeActiveCallback))]
        private static void HandleBecomeActive() {
            // Only the SoundManager on the GameRoot object receives this event. Nothing happens
            // when that object is absent.
            var gameRoot = GameObject.FindWithTag("GameRoot");
            if (gameRoot != null)
            {
                gameRoot.GetComponent<SoundManager>().OnApllicationBecomeActive();
            }
        }

        private void OnAudioInterrupted(bool isBegun, bool shouldResume)
        {
        }

        private void OnApllicationBecomeActive() {
        }
    }
}
