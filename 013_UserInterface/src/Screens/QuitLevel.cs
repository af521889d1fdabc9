/*
 * Confirmation dialog for abandoning the current level. When added, it fills in the loss
 * description for the given life currency, styles the two buttons, and adds progress panels to
 * render: a challenge panel, one panel per available collection event and a progress-event panel,
 * all tracked in progressPanels. Quitting flags the lost life and opens the game-over screen with
 * a completion callback that fails the level and closes this dialog; resuming ends the pause and
 * closes it. On removal, every tracked panel is disposed.
 */
using Game;
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class QuitLevel : UIMenu
    {
        #region Components
        public TemplateBg bg;
        public ButtonGiveUpSmall btnQuit;
        public UIButton btnResume;
        public Textfield textQuitLevel;
        public Textfield textLoseProgressDesc;
        public MovieClip render;
        #endregion Components

        #region Fields

        private List<GameObject> fadeObjects;

        private List<DisplayObjectContainer> progressPanels = new List<DisplayObjectContainer>();

        /// <summary>
        /// Which life currency the quit costs; it selects both the description text and the
        /// game-over tab.
        /// </summary>
        private readonly CurrencyType lifeType;

        #endregion

        #region Properties

        /// <summary>
        /// This menu reports that it does not pause the game.
        /// </summary>
        public override bool PausesGame => false;
        
        #endregion

        #region Inits and Destructors
        

        public QuitLevel(CurrencyType lifeType)
        {
            this.lifeType = lifeType;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            
            bg.Init(textQuitLevel);

            textQuitLevel.AntiAliasType = AntiAliasType.ADVANCED;
            textLoseProgressDesc.AntiAliasType = AntiAliasType.ADVANCED;
            
            // Reward info is taken from the first current level view model, cast to LevelProVM;
            // its time until a free life and its extra-life quality fill the description
            // placeholders.
            var rewardInfo = ((LevelProVM)GameData.CurrentLevelVM.First()).UserRewardInfo;
            
            // Hearts use the first text; any other currency uses the second.
            textLoseProgressDesc.Text = Txt.Get(lifeType == CurrencyType.HEART ? TextDatabase.QuitLevel_Content1 : TextDatabase.QuitLevel_Content2,
                rewardInfo.MillisecondsUntilFree.ToHMS(),
                rewardInfo.ExtraLife.Quality + "");

            UIButton.SetStyle(btnQuit, UIButton.UIButtonStyle.Red01);
            btnQuit.TouchTap += BtnQuit_TouchTap;
            btnQuit.SetContent(TextDatabase.QuitLevel_Confirm);

            UIButton.SetStyle(btnResume, UIButton.UIButtonStyle.Blue03);
            btnResume.TouchTap += BtnResume_TouchTap;
            btnResume.SetContent(TextDatabase.QuitLevel_Cancel);
            // Panels are added in this order: challenge, collection events, progress event.
            AddChallengePanel();
            AddCollectionEventPanels();
            AddProgressPanel();

            fadeObjects = new List<GameObject>()
            {
                btnResume, btnQuit, bg, textLoseProgressDesc, textQuitLevel, render
            };

            // Panels join the fade list after the fixed components.
            fadeObjects.AddRange(progressPanels);
            
            GameData.OnSocialEventActivityUpdated(progressPanels);
        }

        private void AddChallengePanel()
        {
            // Each panel is anchored at half of render's width and three quarters of its height in
            // scaled units; a 400×200 render at scale 1 gives (200, 150).
            var panel = new ChallengeProgressPanel(lifeType, new Point2(render.Width * scaleX / 2, render.Height * scaleY * 3/4));
            SetPanelProperties(panel);
        }

        private void AddProgressPanel()
        {
            var panel = new ProgressEventProgressPanel(lifeType, new Point2(render.Width * scaleX/2, render.Height * scaleY * 3/4));
            SetPanelProperties(panel);
        }
        
        private void AddCollectionEventPanels()
        {
            // One panel is added per available collection event; none are added when the list is
            // empty.
            GameData.GetAvailableEventsOfType(EventType.COLLECTION_EVENT).ForEach(collectionEvent =>
            {
                var panel = new CollectionEventProgressPanel(collectionEvent, lifeType,
                    new Point2(render.Width * scaleX / 2, render.Height * scaleY * 3/4));
                SetPanelProperties(panel);
            });
        }

        /// <summary>
        /// Adds the panel to render for display and to progressPanels, so it fades with the dialog
        /// and is disposed on removal.
        /// </summary>
        private void SetPanelProperties(DisplayObjectContainer progressPanel)
        {
            render.Content.addChild(progressPanel);
            progressPanels.Add(progressPanel);
        }
        
        protected override void OnResize(object sender, System.EventArgs e)
        {
            MenuPosition = new Point2((Stage.StageWidth / scaleX) / 2, (Stage.StageHeight / scaleY) / 2);
            base.OnResize(sender, e);
        }

        private void BtnQuit_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Flags the lost life and hides render before the game-over screen opens.
            RoomData.LosedLife = true;
            ShowComponents(new List<GameObject> { render }, false);

            // Runs when the game-over screen completes: errors in the failing steps are logged and
            // closing still proceeds, after which the unclosed-end-screen flag is cleared and an
            // obstacle item auto-claim is tried.
            Func<Task> onCompleted = async () =>
            {
                try
                {
                    // anim state
                    animState = "away";
                    
                    foreach (MovieClip rect in progressPanels)
                    {
                        rect.GetComponent<FrameConfiguration>().SetConfiguration(Stage.StageWidth / scaleX, Stage.StageHeight / scaleY);
                    }
                    
                    GameData.FailCurrentLevelVM();
                }
                catch (Exception exc)
                {
                    Log.Error(exc.ToString());
                }
                
                await Game.CloseSelectedScreen();
                UserTimeData.Instance.SetUnClosedEndScreen(false); 
                GuiManager.TryAutoClaimObstacleItem();
            };

            // Any non-heart currency opens the energy-limit tab; hearts open the heart-cap tab.
            Game.ShowGameOverScreen(lifeType != CurrencyType.HEART 
                ? TabType.GameOverActionsEnergyLimit 
                : TabType.GameOverActionsHeartCap, onCompleted);
        }

        private void BtnResume_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            EndPause();
            Game.CloseSelectedScreen();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Panels are disposed before base teardown; any exception is logged at Info level and
            // skips the remaining steps, including handler removal.
            try
            {
                foreach (var panel in progressPanels)
                {
                    panel.Dispose();
                }

                base.OnRemovedFromStage(sender, e);
                btnQuit.TouchTap -= BtnQuit_TouchTap;
                btnResume.TouchTap -= BtnResume_TouchTap;
            }
            catch (Exception exception)
            {
                Log.Info(exception.ToString());
            }
        }
        
        /// <summary>
        /// The back key is routed to the quit button rather than to resume.
        /// </summary>
        public override InteractiveObject BackKeyHandler => btnQuit;

        #endregion
    }
}
