/*
 * On Execute, either returns to the main menu normally or starts the menu with a loading screen
 * and then opens the ten-level challenge event screen. Redirection needs both an ACTIVE event and
 * isRedirectionEnabled. The constructor subscribes to scene loading, and the first scene load
 * turns redirection off and unsubscribes, so the setting holds only until then. Every helper
 * property looks its object up again on each read instead of caching it.
 */
using System;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.Levels;
using Game.SaveData;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Commands;
using UserInterface.Screens;
using static UserInterface.Screens.TenLevelChallengeEventMain;
using World = Ixtarex.Engine.World;

namespace UserInterface.MainMenuCommands
{
    public class RedirectToTenLevelChallengeEventMainCommand : Command, IDisposable
    {
        /// <summary>
        /// Each read fetches the event again through the TenLevelChallengeEvent property.
        /// </summary>
        private bool IsTenLevelChallengeEventActive { get => TenLevelChallengeEvent.ActiveState == Game.SocialEvents.SocialEvent.EActiveState.ACTIVE; }

        private TenLevelChallengeEvent TenLevelChallengeEvent { get => Find.First<Game.SocialEvents.SEMComponent>().GetEvent<TenLevelChallengeEvent>(); }

        private LevelManager LevelManager { get => Find.First<LevelManager>(); }

        private Game.Scripts.MainMenuLogic MainMenuLogic { get => Find.First<Game.Scripts.MainMenuLogic>(); }

        private World World { get => Ixtarex.Engine.GameApplication.Instance.World; }

        /// <summary>
        /// When set to true, the player will be redirected to the TenLevelChallengeEventMain upon entering the MainMenu.
        /// Otherwise the player will be normally redirected to the MainMenu.
        /// </summary>
        public bool isRedirectionEnabled { set; private get; }

        public RedirectToTenLevelChallengeEventMainCommand() : base()
        {
            LevelManager.SceneLoading += OnLoadingScene;
        }

        public void Dispose()
        {
            LevelManager.SceneLoading -= OnLoadingScene;
        }

        public override void Execute()
        {
            if (IsTenLevelChallengeEventActive && isRedirectionEnabled)
            {
                RedirectToTenLevelChallengeEventMain();
            }
            else
            {
                LevelManager.ReturnToMainMenu();
            }
        }

        /// <summary>
        /// As an async void method, this cannot be awaited by Execute, and its exceptions are not
        /// returned to Execute. The Redirection command starts before the menu load, and the
        /// callback cancels it when loading fails or the asset content level is below the event
        /// screen's level.
        /// </summary>
        private async void RedirectToTenLevelChallengeEventMain()
        {
            Redirection result = new Redirection();
            Task task = result.Execute();

            await MainMenuLogic.StartMainMenuWithLoadingScreen(doAfterFirstUpdates: (success) =>
            {
                // Shows the event screen only when the menu started and the asset content level
                // is at least the screen resource's level; otherwise the redirection is cancelled.
                if (success && PlayerSave.AssetContentLevel >= World.GetResourceDefinition(WorldScreens.TENLEVELCHALLENGEEVENT).Level)
                {
                    ShowScreen.Instance.Execute(WorldScreens.TENLEVELCHALLENGEEVENT);
                }
                else
                {
                    result.Cancel();
                }
            }
            );
        }

        /// <summary>
        /// Dispose removes this same handler, so once redirection has been cleared the command no
        /// longer reacts to later scene loads.
        /// </summary>
        private void OnLoadingScene(object sender, SceneLoadEventArgs args)
        {
            isRedirectionEnabled = false;
            Dispose();
        }
    }
}
