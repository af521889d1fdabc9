/*
 * Waits for the level list to be refreshed, then unlocks levels and runs the start button. Each
 * OnLevelRefreshed event blocks input and enqueues UNLOCK_LEVELS to CampaignManager with the level
 * type and the button's reset flag. It awaits that event and then executes the button, unless the
 * command reports Disposed by then.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.Levels;
using Game.Scripts.Events;
using UserInterface.Buttons;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class UpdateLevelNumberCommand : AsyncCommand, IDisposable
    {
        private readonly LevelManager levelManager;
        private readonly ButtonStart btnStart;
        private readonly LevelType levelType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateLevelNumberCommand(ButtonStart btnStart, LevelType levelType = LevelType.SOLO)
        {
            SafeExecute = true;
            
            this.btnStart = btnStart;
            this.levelType = levelType;
            
            levelManager = Find.First<LevelManager>();
            levelManager.OnLevelRefreshed += OnPostProgressLevelsRefreshed;
            
            bool alreadyLoaded = DownloadManager.instance.IsContentFullyLoaded(levelManager.mapListRango);
            // When the map list is already loaded nothing is requested, so Execute waits for a
            // refresh raised elsewhere.
            if(alreadyLoaded) return;
            
            DownloadManager.instance.requestContent(levelManager.mapListRango);
            levelManager.PostProgressLevels();
        }

        public void Dispose()
        {
            levelManager.OnLevelRefreshed -= OnPostProgressLevelsRefreshed;
        }

        private void OnPostProgressLevelsRefreshed(bool reset)
        {
            // The task is discarded, so its exceptions are not observed here.
            _ = Execute();
        }

        private async Task Execute()
        {
            using (var inputBlock = InputBlockScope.Get())
            {
                var unlockLevels = GameManager.instance.Enqueue("CampaignManager", EventIDs.UNLOCK_LEVELS, 
                    new EventParameter("type", levelType),
                    new EventParameter("resetLevels", btnStart.btnResetLevel));

                await unlockLevels.AsTask();
                // Skips the start if the command reports Disposed after the unlock; the input
                // block is still released by the using.
                if(Disposed) return;
                
                btnStart.Execute();  
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
