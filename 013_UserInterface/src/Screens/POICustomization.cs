/*
 * A menu screen for one point of interest. The constructor takes the POI's data and an optional
 * narrative id, and builds a fixed, ordered array of the POI's stories. While building that array
 * it records the matching narrative on each story it keeps. The nested POIRedirection pairs POI
 * data with a narrative id, the same two values the constructor takes. Buy and redirect taps are
 * attached through two helpers that add handlers, and the back key goes to the close button.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Logs;
using Game.Components.CampaignMap.Locations;
using Game.Components;
using Game;
using UserInterface.Redirections;
using Text = Ixtarex.Engine.UI.Flash.Text.Textfield;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;
using CustomData = System.Collections.Generic.Dictionary<string, object>;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    [Ixtarex.Aspects.SparkCompiled]
    public partial class POICustomization : UIMenu
    {
        // Redirection
        public class POIRedirection : Redirection
        {
            public readonly Game.DataTables.CampaignDataTable.PoiData poiData;

            public readonly string narrativeID;

            /// <summary>
            /// Stores both values as given with no checks. A null narrative id is allowed, and the
            /// screen constructor skips narrative preselection when its id is null.
            /// </summary>
            public POIRedirection(Game.DataTables.CampaignDataTable.PoiData poiData, string narrativeID)
            {
                this.poiData = poiData;
                this.narrativeID = narrativeID;
            }
        }

        // MovieClips
        public MovieClip topbarSC;
        public MovieClip iconLock;

        // Text fields
        public Text textPOIName;
        public Text textStyle;
        public Text textDesc;

        // UI Components
        public TemplateBg bg;
        public UIButtonBuy btnBuy;
        public UIButton btnRedirect;
        public UIButton btnClose;

        // Fields
        private readonly Game.DataTables.CampaignDataTable.PoiData poiData;
        /// <summary>
        /// Holds active stories that have at least one narrative, in display order. Being readonly,
        /// the array reference is set once in the constructor and never reassigned.
        /// </summary>
        private readonly Story[] stories;
        private const float CharacterScaleBig = 1.6f;
        private const float CharacterScaleSmall = 1f;
        private CancellationTokenSource dlcCancellationTokenSource;
        private GameObject characterPositions;
        
        /// <summary>
        /// Controller for all POI logic
        /// </summary>
        private Poi poi;

        /// <summary>
        /// The index for the last active story with at least one narrative
        /// </summary>
        private int lastValidIndex;

        /// <summary>
        /// The index for the currently selected narrative from <see  cref="lastValidIndex"/> instance
        /// </summary>
        private int selectedIndex;

        private GameObject lastSelectedGameObject;
        public Story story;
        private bool resetPoi;
    
        /// <summary>
        /// Reads MainMenuLogic.Instance on every access instead of caching it, so it always returns
        /// whatever Instance holds at that moment.
        /// </summary>
        private Game.Scripts.MainMenuLogic mainMenuLogic => Game.Scripts.MainMenuLogic.Instance;

        public POICustomization(Game.DataTables.CampaignDataTable.PoiData poiData, string currentNarrativeId)
        {
            this.poiData = poiData;

            // Stories are filtered to active ones before the narrative lookup, so inactive stories
            // never have CurrentNarrative set; stories left with no narratives are dropped
            // afterwards. The ordering puts completed-but-not-unlocked stories first, then
            // unlocked before locked, then started-and-unfinished ahead of completed or unstarted
            // ones, then started before unstarted. For example, take two stories tied on the first
            // two keys, one started and unfinished and one not started: the started one sorts
            // first because its third key is false.
            stories = poiData.GetStories()
                .Where(story => story.IsActive())
                .Select(story =>
                    {
                        // With no narrative id, each story's CurrentNarrative stays as it was.
                        if (currentNarrativeId != null)
                        {
                            // Matches by exact id equality. FindIndex returns the first match, or
                            // -1 when nothing matches.
                            var index = story.GetNarratives().FindIndex(narrative => narrative.GetId() == currentNarrativeId);
                            
                            // Only a found id moves the current narrative, and an unknown id
                            // leaves it unchanged. If the id is the third narrative of a story,
                            // CurrentNarrative becomes 2.
                            if (index > -1)
                            {
                                story.CurrentNarrative = index;
                            }
                        }

                        // Returning the story after the assignment carries the chosen narrative
                        // into the stored array, which ToArray fills once during construction.
                        return story;
                    }
                )
                .Where(story => story.GetNarratives().Count > 0)
                .OrderByDescending(story => story.IsCompleted() && !story.IsUnlocked())
                .ThenBy(story => story.IsLocked())
                .ThenBy(story => story.IsCompleted() || !story.IsStarted())
                .ThenByDescending(story => story.IsStarted())
                .ToArray();
        }
        
        protected override void AddFocusedListeners()
        {
        }

        protected override void RemoveFocusedListeners()
        {
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        private void HandleCameraMovement()
        {
        }

        private void StartShowAnimation()
        {
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        private void ResetPOIIfNeeded(bool withEffect = false, Action OnBlendEnd=null)
        {
        }
        private void DestroyCharacters()
        {
        }
        /// <summary>
        /// Declared async void as an event handler, so the tap event does not wait for it to finish
        /// and no task is returned to observe.
        /// </summary>
        private async void POICustomization_TouchTap(object sender, TouchEventArgs args)
        {
        }

        private void EnableButtons(bool enabled)
        {
        }

        public void RefreshPanel(int index, bool force = false)
        {
        }

        /// <summary>
        /// Handlers are added, never replaced. Calling this twice with the same handler makes it
        /// run twice per tap.
        /// </summary>
        private void SetGoButtonHandler(TouchEventHandler handler)
        {
            btnBuy.TouchTap += handler;
        }

        /// <summary>
        /// Same additive rule as the buy button: each call adds another TouchTap subscriber.
        /// </summary>
        private void SetRedirectButtonHandler(TouchEventHandler handler)
        {
            btnRedirect.TouchTap += handler;
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StartHideAnimation()
        {
        }

        /// <summary>
        /// The back key is routed to the close button, so back and a close tap act through the same
        /// control.
        /// </summary>
        public override InteractiveObject BackKeyHandler => btnClose;
    }
}
