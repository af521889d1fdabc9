/*
 * Once executed, advances tutorial states from two sources. Map scene loads outside versus mode
 * report the level played and the section entered. Active-screen changes whose start screen is not
 * MapResetter or MapOpener disable the lever and button and advance EnterSection and EnterLevel.
 * Dispose removes both handlers and disposes the disposables field when it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Levels;
using Game.Scripts.Events;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Commands;
using UserInterface.Labels;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class TriggerMapPointcutCommand : Command, IDisposable
    {
        private readonly IReadOnlyList<Type> resettingScreens = new[] { typeof(MapResetter), typeof(MapOpener) };
        private readonly MenuStack menuStack;
        private readonly IDisposable disposables;

        private Game.Tutorials.TutorialManager TutorialManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => TutorialHelper.TutorialManager;
        }
        private LevelManager LevelManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<LevelManager>();
        }
        
        private Game.DataTables.ConfigDataTable ConfigDataTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<Game.DataTables.ConfigDataTable>();
        }
        
        /// <summary>
        /// False until the first qualifying scene load, which therefore always reaches the tutorial
        /// updates.
        /// </summary>
        private bool allowEnterSectionMap;
        
        public TriggerMapPointcutCommand() { }
        
        public void Dispose()
        {
            if(GameManager.instance != null)
                GameManager.instance.OnSceneLoaded -= OnSceneLoaded;
            if(menuStack != null)
                menuStack.OnActiveScreenChanged -= OnActiveScreenChanged;
            disposables?.Dispose();
        }

        public override void Execute()
        {
            GameManager.instance.OnSceneLoaded += OnSceneLoaded;
            menuStack.OnActiveScreenChanged += OnActiveScreenChanged;
        }

        private void OnSceneLoaded(SceneLoadEventArgs a)
        {
            if(LevelManager.IsVersusMode) return;
            if(!(LevelManager.ActiveGameStates.Value is "MapGameState")) return;

            // Both values are made zero-based: INITIAL_SECTION 1 gives 0, and LevelPlayed 1 gives
            // 0.
            var previousLevel = ConfigDataTable.GetContentAsInt("MapConfig", "INITIAL_SECTION") - 1;
            var currentLevel = LevelManager.LevelPlayed - 1;

            // After the first load, a level that matches the configured initial one is skipped;
            // every other level proceeds.
            if(previousLevel == currentLevel && allowEnterSectionMap) return;
            allowEnterSectionMap = true;
            
            TutorialManager.UpdateState(TutorialConstants.LevelPlayed(LevelManager.LevelPlayed));
            // Integer division gives the section index: with 10 levels per section, level index 23
            // gives section 2.
            TutorialManager.UpdateState(TutorialConstants.EnterSection(currentLevel / ConfigMapHelper.LEVELS_PER_SECTION));
        }

        private void OnActiveScreenChanged(MenuEventArgs a)
        {
            // When resetting or returning from SectionSelector
            if(resettingScreens.Contains(a.StartScreen.GetType()))
                return;

            // The cast throws InvalidCastException if SendEvent returns anything but a MultiEvent;
            // DISABLE_BUTTON is added to that same event.
            var e = (MultiEvent) GameManager.instance.SendEvent(EventIDs.DISABLE_LEVER, new EventParameter("enable", false));
            e.AddEvent(EventIDs.DISABLE_BUTTON, new EventParameter("enable", false));
            
            TutorialManager.UpdateState("EnterSection");
            TutorialManager.UpdateState("EnterLevel");
        }
    }
}
