using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Levels;
using Game.Online;
using Game.Scripts.Events;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// Advances the launch tutorial step once, only after the online connection is confirmed and a
    /// scene is loaded. Whichever of the two happens last triggers it.
    /// </summary>
    public class TriggerLaunchPointcutCommand : Command, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly EasyOnlineComponent _easyOnline;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LevelManager _levelManager;

        /// <summary>
        /// Uses the field when it is set, otherwise looks the component up again on every access.
        /// </summary>
        private EasyOnlineComponent EasyOnline
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _easyOnline ?? Find.First<EasyOnlineComponent>();
        }

        private LevelManager LevelManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => _levelManager ?? Find.First<LevelManager>();
        }

        private Game.Tutorials.TutorialManager TutorialManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => TutorialHelper.TutorialManager;
        }

        private bool canExecute;
        private bool executed;

        public TriggerLaunchPointcutCommand() { }

        public void Dispose() { }

        public override void Execute()
        {
            // Guards against running UpdateState more than once when Execute is called repeatedly.
            if(executed) return;
            
            // EasyOnline event was not triggered yet => subscribe to it and return
            canExecute = EasyOnline.IsStatus(EasyOnlineComponent.EConnectionStatus.Success);
            if(!canExecute)
            {
                // The handler removes itself once a successful status arrives; other status changes
                // leave it subscribed.
                EasyOnline.OnConnectionStatusChanged += ConnectionStatusChanged;
                return;
            }

            // EasyOnline event was triggered => check sceneLoaded event
            if(LevelManager.CurrentScene == null)
            {
                // sceneEntered was not triggered yet => subscribe to it and return
                LevelManager.OnLevelLoadEvent += SceneLoaded;
                return;
            }

            executed = true;
            UpdateState();
        }

        private void ConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus connectionStatus)
        {
            // Only a successful status marks the connection as ready; unsubscribe once it arrives.
            if(connectionStatus != EasyOnlineComponent.EConnectionStatus.Success) return;
            EasyOnline.OnConnectionStatusChanged -= ConnectionStatusChanged;

            // EasyOnline event was triggered => check sceneLoaded event
            canExecute = true;
            if(LevelManager.CurrentScene == null)
            {
                // sceneEntered was not triggered yet => subscribe to it and return
                LevelManager.OnLevelLoadEvent += SceneLoaded;
                return;
            }

            executed = true;
            UpdateState();
        }

        private void SceneLoaded(object sender, SceneLoadEventArgs args)
        {
            // One-shot handler: it is removed on the first load event.
            LevelManager.OnLevelLoadEvent -= SceneLoaded;

            // sceneLoaded event was triggered => easyOnline event is also triggered => execute command
            if(!canExecute) return;

            executed = true;
            UpdateState();
        }

        private void UpdateState()
        {
            // The tutorial state key is the enum member's name, via ToString.
            TutorialManager.UpdateState(AddonTutorialManager.ELaunchKey.ToString());
            GameManager.instance.SendEvent("GetKeyboardFocusOnStart", new EventParameter("enable", false));
        }
    }
}
