/*
 * Guides the player from the main menu to the photo wall, into a customization page and to its buy
 * button, then waits for a speech bubble and a tap. StartStep arms one or more TutorialConditions
 * per step, and most of them name the following step through Then or Jump. The Start step chains a
 * stop of the whole tutorial to the in-game HUD being hidden. Main-menu entries restart the flow
 * at ShowTapOnPhotoWall for as long as the photo wall has not been entered. The nested Condition
 * class follows main-menu, photo wall, menu stack and popup events and raises Done, which
 * ShowTapOnCustomize waits for.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using Ixtarex.Logs;
using Game.Scripts;
using Game.Scripts.Conditions;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Game.Components;
using Game.Characters;
using Game.Scripts.TapLogic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
    public class CustomizationTutorial : TutorialBase<CustomizationTutorial.Step>
    {
        public enum Step
        {
            Start,
            ShowTapOnPhotoWall,
            WaitForPhotoWall,
            ShowTapOnCustomize,
            WaitForPoiCustomization,
            ShowTapOnBuy,
            WaitForNarrativeSpeechBubble,
            ShowTapOnDisplay,
            WaitForNarrativeCompletion,
            Finished
        }

        /// <summary>
        /// Token published for the pending photo-wall-entered wait. A new one replaces it each time
        /// the main menu is re-entered before that wait completes.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        
        public override string ID => "CustomizationTutorial";
        MainMenu mainMenu;
        UserInterface.Screens.PhotoWall photoWall;
        /// <summary>
        /// Buy button of the photo wall's choose button, looked up again on each read.
        /// </summary>
        private UIButtonBuy BtnChoose => photoWall.BtnChoose.GetButtonBuy();
        /// <summary>
        /// Set from BtnChoose in ShowTapOnCustomize.
        /// </summary>
        private UIButtonBuy btnBuy;
        /// <summary>
        /// Input block taken on the photo wall in ShowTapOnCustomize and disposed when Finished
        /// ends.
        /// </summary>
        InputBlockScope inputBlock;
        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.Start:
                    InitProgress();
                    // Ends the tutorial early: after either the main menu is entered or the HUD
                    // visibility changes, a later HUD visibility event with visible false hides
                    // the narrative and stops the tutorial.
                    TutorialCondition.Any(
                        TutorialCondition.WaitForEvent(Context.EventSystem, Events.EnterMainMenu),
                        TutorialCondition.WaitForEvent(Context.Ingame.EventSystem, IngameHUD.Event.Visibility)
                    ).Then(
                        TutorialCondition.WaitForValue(Context.Ingame.EventSystem, IngameHUD.Event.Visibility, args => !args.visible),
                        (args) =>
                        {
                            Context.Narrative.Hide();
                            tutorial.Stop();
                        }
                    ).Start(tutorial);

                    // The first main-menu entry starts the lesson at ShowTapOnPhotoWall, with a
                    // token tied to the photo wall being entered. Later entries go through the
                    // single handler registered below.
                    var mainMenuEntered = false;
                    Context.EventSystem.On(Events.EnterMainMenu, _ =>
                    {
                        // The flag makes the outer handler act only once, even though it stays
                        // subscribed.
                        if (mainMenuEntered)
                            return;
                        mainMenuEntered = true;
                        InitProgress();
                        var photoWallEntered = TutorialCondition.WaitForEvent(Context.MainMenu.PhotoWall.EventSystem, Screens.PhotoWall.Event.Entered);
                        cancellationTokenSource = TutorialCondition.PublishCancellationToken(photoWallEntered);
                        tutorial.JumpNow(Step.ShowTapOnPhotoWall);
                        // If the photo wall has already been entered, this handler does nothing.
                        // Otherwise it cancels the old token, publishes a new one for the same
                        // wait, and jumps back to ShowTapOnPhotoWall.
                        Context.EventSystem.On(Events.EnterMainMenu, arg =>
                        {
                            if (photoWallEntered.IsCompleted)
                                return;
                            cancellationTokenSource.Cancel();

                            cancellationTokenSource = TutorialCondition.PublishCancellationToken(photoWallEntered);
                            tutorial.JumpNow(Step.ShowTapOnPhotoWall);
                        });
                    });
                    break;
                case Step.ShowTapOnPhotoWall:
                    // Tap input is disabled here and is only re-enabled when Finished ends.
                    Context.TapInputListener.Enabled = false;
                    Context.HUD.SetTutorialObject(Context.MainMenu.Buttons.PhotoWall, useMask: false);

                    UISpeechBubbleParagraphsManager npcTutSpeechBuble = Context.NPCTutorialBubble;
                    MovieClip bubbleMovieClip = npcTutSpeechBuble.dspContainerMovie;
                    // Places the bubble at 80% of the stage height, for example y 768 on a
                    // 960-pixel-high stage.
                    bubbleMovieClip.y = npcTutSpeechBuble.stage.stageHeight * 0.8f;

                    //Hide avatar npc tutorial
                    bubbleMovieClip.Hide(Root.NPCAVATAR);

                    Context.NPCTutorialBubble.ShowText("Mickey_Speech_TUTh_6");
                    // Two waits race here: a click on the photo wall button continues through
                    // tutorial.NextStep, while the photo wall's WillEnter event jumps to
                    // WaitForPhotoWall.
                    TutorialCondition
                        .WaitForEvent(Context.MainMenu.Buttons.PhotoWallEventSystem, Button.Event.Click)
                        .Then(
                            tutorial: tutorial,
                            step: tutorial.NextStep)
                        .Start(tutorial);

                    TutorialCondition
                        .WaitForEvent(Context.MainMenu.PhotoWallEventSystem, Screens.PhotoWall.Event.WillEnter)
                        .Jump(
                            tutorial: tutorial,
                            step: Step.WaitForPhotoWall)
                        .Start(tutorial);
                    break;
                case Step.WaitForPhotoWall:
                    // Moves to ShowTapOnCustomize once a visibility change on the photo wall
                    // screen finds whoBtnKey hidden. The event args are ignored; only that flag is
                    // read.
                    TutorialCondition
                        .WaitForValue(Context.Screens.PhotoWallEventSystem, Ixtarex.Engine.UI.Controls.Screen.Event.VisibilityChange, _ => (Context.Screens.PhotoWall.whoBtnKey.visible == false))
                        .Then(
                            tutorial: tutorial,
                            step: Step.ShowTapOnCustomize)
                        .Start(tutorial);
                    // Also shows the speech-bubble text and arms a jump of its own on
                    // StartAppearing, so this step can end either way.
                    OnShowNarrativeSpeechBubble();
                    break;
                case Step.ShowTapOnCustomize:
                    Context.TapInputListener.Enabled = false;
                    Context.HUD.SetTutorialObject(Context.Screens.PhotoWall);
                    Context.HUD.TutorialObject.useMask = false;
                    // Shifts the highlight rectangle to the choose button's x minus its width; for
                    // example, x 400 and width 120 give 280.
                    Context.HUD.TutorialObject.rect.x = Context.Screens.PhotoWall.PoiButtonBankBtnChoose.x - Context.Screens.PhotoWall.PoiButtonBankBtnChoose.width;

                    // Reuses the message already on screen when it is visible; otherwise the
                    // message is shown fresh with the same phrase.
                    if (Context.Screens.PhotoWall.PoiButtonBankMessageDispMessage.visible)
                        Context.Screens.PhotoWall.PoiButtonBankMessageDispMessage.text = Localization.GetPhrase("Mickey_Speech_TUTh_2");
                    else
                        Context.Screens.PhotoWall.PoiButtonBankMC.ShowMessage(Localization.GetPhrase("Mickey_Speech_TUTh_2"));

                    TutorialCondition
                        .WaitForEvent(Context.Screens.PhotoWall.PoiButtonBankBtnChoose, UserInterface.MovieClips.Button.Event.Click)
                        .Then(
                            tutorial: tutorial,
                            step: Step.WaitForPoiCustomization
                        )
                        .Start(tutorial);

                    // Check if are on tabview or not
                    if (Context.MainMenu.TabView.stackPages.stackSize < 3)
                    {
                        // With fewer than 3 pages stacked, photo wall input is blocked and the
                        // Condition below is registered. Its Done event is chained with Then to
                        // NextStep and with Jump to Finished.
                        inputBlock = photoWall.BlockInput();
                        btnBuy = BtnChoose;
                        
                        // A new Condition is created on every run of this step and registered on
                        // the tutorial's event system.
                        var condition = new CustomizationTutorial.Condition();
                        condition.Register(EventSystem);
                        
                        TutorialCondition
                            .WaitForEvent(condition.EventSystem, CustomizationTutorial.Condition.Event.Done)
                            .Then(
                                tutorial: tutorial,
                                step: tutorial.NextStep)
                            .Jump(
                                tutorial: tutorial,
                                step: Step.Finished)
                            .Start(tutorial);

                    }
                    break;
                case Step.WaitForPoiCustomization:
                    // Clears the highlight, then waits for a push on the main page stack with the
                    // same Then and Jump pair.
                    Context.HUD.SetTutorialObject(null);
                    TutorialCondition
                        .WaitForEvent(Context.MainMenu.TabView.stackPages.MainStack.EventSystem, Ixtarex.Engine.UI.Controls.StackContainer.Event.PushComplete)
                        .Then(
                            tutorial: tutorial,
                            step: tutorial.NextStep)
                        .Jump(
                            tutorial: tutorial,
                            step: Step.Finished)
                        .Start(tutorial);
                    break;
                case Step.ShowTapOnBuy:
                    // Highlights the customization bar's buy button without a mask, with a
                    // localized button text key and a font name.
                    Context.HUD.SetTutorialObject(Context.MainMenu.TabView.stackPages.colCustomizationBar.Bottom.btnCustomBuy);
                    Context.HUD.TutorialObject.useMask = false;
                    Context.HUD.TutorialObject.buttonText = "SCREEN_POI1_Button4";
                    Context.HUD.TutorialObject.textFont = "Text_Comix_Large";

                    // A buy click on the tab view's buy menu leads to
                    // WaitForNarrativeSpeechBubble.
                    TutorialCondition
                        .WaitForEvent(Context.MainMenu.TabView.MenuBuy.EventSystem, UserInterface.Screens.MenuBuy.Event.BuyClick)
                        .Then(
                            tutorial: tutorial,
                            step: Step.WaitForNarrativeSpeechBubble)
                        .Start(tutorial);
                    break;
                case Step.WaitForNarrativeSpeechBubble:
                    Context.HUD.SetTutorialObject(null);
                    // Goes on to ShowTapOnDisplay as soon as the speech bubble starts appearing.
                    TutorialCondition
                        .WaitForEvent(Context.NarrativeSpeechBubble.EventSystem, Ixtarex.Engine.UI.Controls.Screen.Event.StartAppearing)
                        .Then(
                            tutorial: tutorial,
                            step: Step.ShowTapOnDisplay)
                        .Start(tutorial);
                    break;
                case Step.ShowTapOnDisplay:
                    // Show mask and wait until tap
                    Context.TapInputListener.Enabled = false;
                    Context.HUD.SetTutorialObject(null);

                    // A tap reported on the tap listener's event system moves to
                    // WaitForNarrativeCompletion. StartStep has no case for that step, so it
                    // starts no condition.
                    TutorialCondition
                        .WaitForEvent(Context.TapInputListener.EventSystem, TapInputListener.Event.Tap)
                        .Then(
                            tutorial: tutorial,
                            step: Step.WaitForNarrativeCompletion
                        )
                        .Start(tutorial);
                    break;
            }
        }

        /// <summary>
        /// Looks up the Progression child of the context; the result is kept only in a local.
        /// </summary>
        private static void InitProgress()
        {
            var progression = Context.GetChild<Progression>("Progression");
        }

        /// <summary>
        /// Shows the speech-bubble text and jumps through tutorial.NextStep when the bubble starts
        /// appearing.
        /// </summary>
        private void OnShowNarrativeSpeechBubble()
        {
            Context.NarrativeSpeechBubble.ShowText("Mickey_Speech_TUTh_3");
            TutorialCondition
                .WaitForEvent(Context.NarrativeSpeechBubble.EventSystem, Ixtarex.Engine.UI.Controls.Screen.Event.StartAppearing)
                .Jump(
                    tutorial: tutorial,
                    step: tutorial.NextStep)
                .Start(tutorial);
        }

        protected override void EndStep(Step step)
        {
            switch (step) {
                // Finished is the only step with end work. It disposes the input block, which
                // stays null if ShowTapOnCustomize never took one, and re-enables tap input.
                case Step.Finished:
                    inputBlock?.Dispose();
                    Context.TapInputListener.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Shows the avatar part of the tutorial speech bubble again, reversing the Hide in
        /// ShowTapOnPhotoWall. It does nothing if the bubble is null, and the state argument is
        /// ignored.
        /// </summary>
        private void ShowNpcAvatar(object state)
        {
            UISpeechBubbleParagraphsManager npcTutSpeechBubble = Context.NPCTutorialBubble;

            if (npcTutSpeechBubble != null)
            {
                MovieClip bubbleMovieClip = npcTutSpeechBubble.dspContainerMovie;

                //Show avatar npc tutorial
                bubbleMovieClip.Show(Root.NPCAVATAR);
            }
        }

        /// <summary>
        /// Done is raised only from Check. UnregisterEvents subscribes Check to the popup's events,
        /// and only while that popup is visible.
        /// </summary>
        public class Condition : TutorialCondition
        {
            protected override void RegisterEvents() {
                // Starts by listening for main-menu entries; everything else is subscribed from
                // EnterMainMenu.
                Context.EventSystem.On(Events.EnterMainMenu, EnterMainMenu);
            }

            void EnterMainMenu(Game.Scripts.Events.EnterMainMenuEventArgs args)
            {
                var mainMenu = args.mainMenu;
                var stackPages = mainMenu.TabView.stackPages;
                
                // With fewer than 3 stacked pages it waits for the photo wall's Entered event;
                // otherwise it runs the stack check right away.
                if (stackPages.stackSize < 3) 
                {
                    var photoWall = mainMenu.PhotoWall;

                    // One-shot handler: it removes itself first, then subscribes three reactive
                    // pipelines to the taps on the choose button's buy button.
                    void PhotoWallEntered(object photoWallEnterSender, System.EventArgs photoWallEnterArgs)
                    {
                        photoWall.EventSystem.RemoveOn<System.EventArgs>(Ixtarex.Engine.UI.Controls.Screen.Event.Entered, PhotoWallEntered);
                        // Writes the tracker of each value emitted by WasPressed with a 10-second
                        // span to the console.
                        photoWall.BtnChoose.GetButtonBuy().OnTap.Rx().WasPressed(TimeSpan.FromSeconds(10)).Subscribe(x =>
                        {
                            System.Console.WriteLine($"결제결과 : {x.tracker}");
                        });
                        photoWall.BtnChoose.GetButtonBuy().OnTap.Rx().StartWithAboveAndBelowThreshold(TimeSpan.FromSeconds(10)).Subscribe(x =>
                        {
                            System.Console.WriteLine($"결제결과 : {x.current}");
                        });
                        // Sums press durations, clamping the running total to 40 seconds before
                        // each addition. For example, 38 s plus a 5 s press gives 43 s, and the
                        // next press then starts from 40 s. TakeUntil ends the stream at a total
                        // of exactly 40 seconds, and completion writes a message.
                        photoWall.BtnChoose.GetButtonBuy().OnTap.Rx().WhileAboveThreshold(TimeSpan.FromSeconds(10)).Scan(TimeSpan.Zero, (initial, currentItem) =>
                        {
                            if (initial > TimeSpan.FromSeconds(40))
                                initial = TimeSpan.FromSeconds(40);
                            var next = initial.Add(currentItem.timePressed);
                            System.Console.WriteLine($"{initial.ToString()} / {next.ToString()}");
                            return next;
                        }).TakeUntil(b => b.TotalSeconds == 40).Subscribe(
                            next => System.Console.WriteLine($"{next.ToString()}"),
                            exception => System.Console.WriteLine($"{exception.ToString()}"),
                            ()=>System.Console.WriteLine("결제완료")
                        );
                    }
                    photoWall.EventSystem.On<System.EventArgs>(Ixtarex.Engine.UI.Controls.Screen.Event.Entered, PhotoWallEntered);
                }
                else {
                    // Stack already at 3 or more pages: the stack check runs directly with null
                    // arguments.
                    MenuStackChanged(null, null);
                }
                // Removing before adding keeps a single MenuStackChanged subscription across
                // repeated main-menu entries.
                stackPages.MainStack.EventSystem.RemoveOn<MenuEventArgs>(StackContainer.Event.StackChanged, MenuStackChanged);
                stackPages.MainStack.EventSystem.On<MenuEventArgs>(StackContainer.Event.StackChanged, MenuStackChanged);
            }
            
            /// <summary>
            /// Calls UnregisterEvents only when the POI menu is enabled and the photo wall has been
            /// entered. The arguments are not read, so the null call above works.
            /// </summary>
            void MenuStackChanged(object sender, MenuEventArgs args) {
                var mainMenu = Context.MainMenu;
                var photoWall = mainMenu.PhotoWall;
                var poiMagic = mainMenu.TabView.stackPages.POI_Menu;
                Log.Info(nameof(MenuStackChanged));
                Log.Debug("photoWallEntered = " + photoWall.IsEntered);
                Log.Debug("poiMagic enabled? = " + poiMagic.IsEnabled);

                if (poiMagic.IsEnabled && photoWall.IsEntered)
                    UnregisterEvents();
            }
            
            /// <summary>
            /// Subscribes Check to the popup's Pop, VisibilityChanged and ClearComplete events,
            /// removing each one first so it stays subscribed only once. It does nothing while the
            /// popup is hidden.
            /// </summary>
            protected override void UnregisterEvents()
            {
                Screen popupPOI = Context.MainMenu.PhotoWall.PoiButtonBankMessageDispMessage;
                //If exist popup over the POIWall 
                if (popupPOI.visible)
                {
                    //the popup will invisible when pay the object or wait 3 seconds
                    popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.Pop, Check);
                    popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.VisibilityChanged, Check);
                    popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.ClearComplete, Check);
                    popupPOI.EventSystem.On(Ixtarex.Engine.UI.Controls.StackContainer.Event.Pop, Check);
                    popupPOI.EventSystem.On(Ixtarex.Engine.UI.Controls.StackContainer.Event.VisibilityChanged, Check);
                    popupPOI.EventSystem.On(Ixtarex.Engine.UI.Controls.StackContainer.Event.ClearComplete, Check);

                }
            }
            
            /// <summary>
            /// Runs on the first of those popup events: it removes all three subscriptions, then
            /// triggers Done.
            /// </summary>
            void Check() {
                var photoWall = Context.MainMenu.PhotoWall;
            
                Log.Debug("photoWallEntered = " + photoWall.IsEntered);
                
                
                var popupPOI = photoWall.PoiButtonBankMessageDispMessage;
                //Remove the abilility of POIScreen
                popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.Pop, Check);
                popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.VisibilityChanged, Check);
                popupPOI.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.StackContainer.Event.ClearComplete, Check);

                Trigger(Event.Done);
            }
        }
    }
}
