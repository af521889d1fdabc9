/*
 * Shows the collection album as a book of pages, each listing album characters with their unlocked
 * or locked image, title and a count of finished worlds. When added to the stage it scales and
 * centres the layout, then picks the opening page: the page holding the stored last-selected
 * character if there is one, otherwise the newest page with a character in the New state. Arrow
 * buttons, swipes and redirections all change CurrentPageIndex and call SetupCollectionsPage,
 * which fades the old page out, fills a new one and fades it in. A shared TweenCancellationToken,
 * replaced by Reload, cuts short show, hide and page tweens. A per-page CancellationTokenSource
 * stops loading of locked characters when the page changes or the screen leaves the stage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reactive.Subjects;
using System.Threading;
using Game;
using Game.Album;
using Game.DataTables;
using Game.SaveData;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Newtonsoft.Json;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using CancellationTokenSource = System.Threading.CancellationTokenSource;

namespace UserInterface.Screens
{
    public partial class AlbumScreen : UIPermanentMenu<AlbumScreen.AlbumScreenSaveData>
    {
        /// <summary>
        /// Persisted state of the screen: only the last selected character is stored, and
        /// OnAddedToStage reads it to reopen the album at that character's page.
        /// </summary>
        public class AlbumScreenSaveData : BaseSaveData
        {
            /// <summary>
            /// Stored under the JSON key shown; the getter is internal, so outside the assembly it
            /// can only be written. Null means there is no character to jump to.
            /// </summary>
            [JsonProperty("lastSelectedAlbumCharacter")]
            public string LastSelectedAlbumCharacter { set; internal get; }

            public AlbumScreenSaveData()
            { }
        }

        /// <summary>
        /// Redirection that opens or reloads the album, optionally at a given character;
        /// HandleRedirection copies ToCharacter into the save data and reloads.
        /// </summary>
        public class AlbumRedirection : Redirection
        {
            public string ToCharacter { get; }

            /// <summary>
            /// A null toCharacter leaves the opening page to the New-character search in
            /// InitCollectionsPage.
            /// </summary>
            public AlbumRedirection(string toCharacter = null)
            {
                this.ToCharacter = toCharacter;
            }
        }
        
        /// <summary>
        /// Write-only shortcut into the save data; the page buttons set it to null so a later
        /// rebuild does not jump back to the stored character.
        /// </summary>
        public string LastSelectedAlbumCharacter
        {
            set => Data.LastSelectedAlbumCharacter = value;
        }

        /// <summary>
        /// Mid-grey, fully opaque colour; a new Color is built on every read.
        /// </summary>
        private Color LockedCharacterColor => new Color(0.54f, 0.54f, 0.54f, 1.0f);

        /// <summary>
        /// Looked up again on every access from the child object carrying the AlbumPageData tag, so
        /// the loops below repeat this lookup on each iteration.
        /// </summary>
        private AlbumPageDataHolder albumPageDataHolder => DataAccessHelper.Get<AlbumPageDataHolder>(gameObject.GetChild((uint)Tags.AlbumPageData));

        public MovieClip bg;
        public MovieClip book;
        public Textfield textTitle;
        /// <summary>
        /// The page currently on screen. SetupCollectionsPage replaces it with a freshly built page
        /// on each page turn, so earlier references to its items or arrow buttons no longer point
        /// at the visible page.
        /// </summary>
        public AlbumScreenCollectionPage collectionPage;
        public ButtonCloseScreen btnClose;
        
        /// <summary>
        /// Number of reachable pages; the arrow handlers keep CurrentPageIndex between 0 and this
        /// value, and the arrows are locked at either end.
        /// </summary>
        private int CollectionPageCount = 0;
        /// <summary>
        /// One-based position counted backwards from the last page of the last series, the way
        /// SetupCollectionsPage counts down: 1 is the final page, and higher values move towards
        /// the first series.
        /// </summary>
        private int CurrentPageIndex;
        
        /// <summary>
        /// Item currently raised with JumpIn; Reload clears it so a rebuilt page starts with no
        /// selection.
        /// </summary>
        public AlbumScreenCollectionPageItem LastSelectedCollectionPageItem = null;

        /// <summary>
        /// Objects loaded for the current page, destroyed in parallel in OnRemovedFromStage, hence
        /// a thread-safe bag. Each page setup starts a new bag.
        /// </summary>
        private ConcurrentBag<GameObject> loadedCollectionCharacters = new ConcurrentBag<GameObject>();

        /// <summary>
        /// Cancelled and replaced on every page setup, so locked-character loading for an older
        /// page stops once another page is shown.
        /// </summary>
        private CancellationTokenSource pageCancellationTokenSource;
        
        /// <summary>
        /// Shared by the show, hide and page fade-out tweens; invoking it cancels every runner
        /// started with it, and Reload swaps in a new one so later tweens are unaffected.
        /// </summary>
        private TweenCancellationToken tweenCancellationToken;

        /// <summary>
        /// Raised when the show animation has finished, including when it was cut short and
        /// replayed.
        /// </summary>
        public DeferredAction OnShowAnimationCompleted = new DeferredAction();

        /// <summary>
        /// Created when the screen is added and cancelled when it is removed.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Built on the first show or hide animation and kept afterwards.
        /// </summary>
        private List<object> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            cancellationTokenSource = new CancellationTokenSource();
            tweenCancellationToken = new TweenCancellationToken();

            // Uniform scale from a 1080-unit design width; a 1080-wide screen gets scale 1.
            gameObject.transform.localScale = new Vector3(size().width / 1080f, size().width / 1080f, 1f);

            // Half the gap between a 1620-unit layout (1080 × 1.5) and the actual width. Example:
            // width 1080 gives s = (1620 − 1080) / 2 = 270.
            var s = (((1080f / 720f) * 1080f) - size().width) / 2f;
            // Height-to-width ratio halved. For 1080 × 1920 this is about 0.889, so the book moves
            // to about −240 while the other elements move to −270.
            var scaleBook = (size().height / size().width) / 2f;

            // Each element is centred horizontally and then shifted left by s; the book moves by a
            // smaller amount, scaled by the aspect ratio.
            book.transform.center(x: true).transform.localPosition.x = -s * scaleBook;
            collectionPage.transform.center(x: true).transform.localPosition.x = -s;
            btnClose.transform.center(x: true).transform.localPosition.x = -s;
            textTitle.transform.center(x: true).transform.localPosition.x = -s;

            // A stored character takes priority over the New-character search in
            // InitCollectionsPage.
            if (Data.LastSelectedAlbumCharacter != null)
            {
                AlbumPageDataEntity.Series series = null;
                AlbumPageDataEntity.Page page = null;
                // Scans series in order and stops at the first page whose character list contains
                // the stored id; series is left holding that page's series.
                for (var i = 0; i < albumPageDataHolder.Series.Count; i++)
                {
                    series = albumPageDataHolder.Series[i];

                    foreach (var tmp in series.Pages)
                    {
                        if (tmp.Characters.Contains(Data.LastSelectedAlbumCharacter))
                        {
                            page = tmp;
                            break;
                        }
                    }

                    if (page != null)
                        break;
                }

                // No page holds the stored character, so the method leaves without building any
                // page.
                if (page == null)
                    return;

                // Counts every page of every series, then removes one page when the stored
                // character sits in the first walkthrough series.
                CollectionPageCount = 0;

                AlbumPageDataEntity.Series firstWsSeries = null;

                foreach (var seriesTmp in albumPageDataHolder.Series)
                {
                    CollectionPageCount += seriesTmp.Pages.Count;

                    // Only the first series of type WalkThrough is remembered.
                    if (firstWsSeries == null && seriesTmp.SeriesType == AlbumPageDataEntity.SeriesType.WalkThrough)
                        firstWsSeries = seriesTmp;
                }

                if (firstWsSeries != null)
                {
                    // The decrement followed by the re-increment leaves the total unchanged unless
                    // the character's series is that first walkthrough series. Example: series of
                    // 3 and 4 pages, with the first being walkthrough and holding the character,
                    // gives 7 − 1 = 6.
                    --CollectionPageCount;

                    if (series != firstWsSeries)
                        ++CollectionPageCount;
                }

                // Turns the page's position within its series into the backward count used by
                // SetupCollectionsPage. Continuing the example, a character on page index 1 gives
                // CurrentPageIndex 6 − 1 = 5.
                CurrentPageIndex = CollectionPageCount - series.Pages.IndexOf(page);

                SetupCollectionsPage(CurrentPageIndex);
            }
            else
                InitCollectionsPage();
        }

        /// <summary>
        /// Picks the opening page when no character is stored. It walks series and pages from last
        /// to first and opens the first page it meets that holds a character in the New state.
        /// </summary>
        private void InitCollectionsPage()
        {
            var gameProgressHandler = GameProgressHandler.Instance;

            CollectionPageCount = 0;
            CurrentPageIndex = 0;

            for (int i = albumPageDataHolder.Series.Count - 1; i >= 0; --i)
            {
                var series = albumPageDataHolder.Series[i];

                // Series whose SeriesCount is above the latest walkthrough progress are skipped
                // and not counted.
                if (gameProgressHandler.GetLatestWalkThroughSeriesProgress() < series.SeriesCount)
                    continue;

                for (var j = series.Pages.Count - 1; j >= 0; --j)
                {
                    var page = series.Pages[j];

                    // The page is counted before the New check, so CurrentPageIndex below is this
                    // page's one-based position from the end. At that point CollectionPageCount
                    // covers only the pages counted so far.
                    ++CollectionPageCount;

                    var foundNew = false;
                    foreach (var character in page.Characters)
                    {
                        if (gameProgressHandler.Data.Character.GetCharacterState(character) == GameProgressCharacter.CharacterState.New)
                        {
                            foundNew = true;
                            break;
                        }
                    }

                    if (!foundNew)
                        continue;

                    CurrentPageIndex = CollectionPageCount;

                    SetupCollectionsPage(CurrentPageIndex);
                    return;
                }
            }

            // No page holds a New character, so CurrentPageIndex goes from 0 to 1, which is the
            // last page of the last series.
            ++CurrentPageIndex;

            SetupCollectionsPage(CurrentPageIndex);
        }

        /// <summary>
        /// Fades in the title, page, close button and both arrows over 0.5 s; the page also gets a
        /// uniform scale tween built with the arguments 1 and 0.75.
        /// </summary>
        private async void StartShowAnimation()
        {
            if (fadeObjects == null)
            {
                fadeObjects = new List<object>();

                fadeObjects.Add(textTitle);
                fadeObjects.Add(collectionPage);
                fadeObjects.Add(btnClose);
                fadeObjects.Add(collectionPage.btnLeft);
                fadeObjects.Add(collectionPage.btnRight);
            }

            var twTitle = new TweenProperties(textTitle, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twTitle, true, false).Apply();

            var twPage = new TweenProperties(collectionPage, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenScaleUniform(twPage, 1f, 0.75f).Apply();
            new TweenTransparency(twPage, true, false).Apply();

            var twBtn = new TweenProperties(btnClose, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtn, true, false).Apply();

            var twBtnLeft = new TweenProperties(collectionPage.btnLeft, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtnLeft, true, false).Apply();

            var twBtnRight = new TweenProperties(collectionPage.btnRight, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtnRight, true, false).Apply();
            
            // The token is captured first because Reload may replace the field while the tween is
            // awaited; the catch compares against this captured token.
            var showToken = tweenCancellationToken;

            try
            {
                await new TweenRunner(showToken).AddProperties(twTitle, twPage, twBtn, twBtnLeft, twBtnRight).TweenAsync();
            }
            catch (OperationCanceledException e)
            {
                // If this token caused the cancellation, the same tween set runs again without a
                // token so it still runs to completion. A cancellation from any other token is
                // rethrown.
                if (e.CancellationToken == showToken.Token)
                    await new TweenRunner().AddProperties(twTitle, twPage, twBtn, twBtnLeft, twBtnRight).TweenAsync();
                else
                    throw;
            }

            OnShowAnimationCompleted.Call();
        }

        /// <summary>
        /// Any resize rebuilds the whole screen through Reload.
        /// </summary>
        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);

            Reload();
        }

        /// <summary>
        /// Shows the page at the given backward position. Pages of eligible series are counted down
        /// from the last page of the last series until pageIndex reaches zero, and only that page
        /// is built. A pageIndex of zero or less never hits zero after the decrement, so nothing is
        /// shown. Being async void, its exceptions are not seen by callers.
        /// </summary>
        private async void SetupCollectionsPage(int pageIndex)
        {
            // A new page object is built on each call and is attached to Layer1 only after it has
            // been filled.
            var page = new AlbumScreenCollectionPage();

            for (int i = albumPageDataHolder.Series.Count - 1; i >= 0; --i)
            {
                var series = albumPageDataHolder.Series[i];

                // Series whose relevant characters the player does not have are skipped and not
                // counted. The filters differ from those in OnAddedToStage and
                // InitCollectionsPage, so the counted positions can differ too.
                if (!GameProgressHandler.Instance.CharacterSelection.HasSeriesCharacters(series.SeriesRelevantCharacters))
                    continue;
                
                for (var j = series.Pages.Count - 1; j >= 0; --j)
                {
                    // Compares the counter, before this iteration's decrement, with
                    // CurrentPageIndex: equal or lower gives true, higher gives false.
                    var fromLeft = pageIndex == CurrentPageIndex
                                       ? true
                                       : pageIndex > CurrentPageIndex
                                       ? false
                                       : true;
                    
                    // Example: pageIndex 2 skips the last page of the last eligible series and
                    // builds the page before it.
                    if (--pageIndex != 0)
                        continue;

                    // Arrows are locked at the ends of the 0..CollectionPageCount range, matching
                    // the bounds checks in the arrow handlers.
                    if (CurrentPageIndex <= 0)
                    {
                        collectionPage.btnLeft.Locked = true;
                        collectionPage.btnRight.Locked = false;
                    }
                    else if (CurrentPageIndex >= CollectionPageCount)
                    {
                        collectionPage.btnLeft.Locked = false;
                        collectionPage.btnRight.Locked = true;
                    }
                    else
                    {
                        collectionPage.btnLeft.Locked = false;
                        collectionPage.btnRight.Locked = false;
                    }
                    
                    // Stops any locked-character loading still running for the previously shown
                    // page.
                    pageCancellationTokenSource?.Cancel();
                    pageCancellationTokenSource = new CancellationTokenSource();

                    loadedCollectionCharacters = new ConcurrentBag<GameObject>();

                    page.Page = series.Pages[j];

                    // Items stay disabled until their unlock state is settled below.
                    for (var index = 0; index < AlbumScreenCollectionPage.CollectionPageItemCount; ++index)
                        page.Item[index].SetEnabled(false);

                    var tws = new List<TweenProperties>();

                    TweenTransparency.TweenState twState = TweenTransparency.TweenState.FadeOut;
                    TweenScaleUniform.TweenState twScaleState = TweenScaleUniform.TweenState.Shrink;

                    if (this.collectionPage != null)
                    {
                        // Fade-out and shrink of the page currently on screen, over 0.25 s.
                        var twPage = new TweenProperties(this.collectionPage, 0.25f, false, EaseFunctions.EaseOutCubic);
                        new TweenTransparency(twPage, preventInteraction: false, toState: twState).Apply();
                        new TweenScaleUniform(twPage, 0.85f, 1.15f, twScaleState).Apply();

                        tws.Add(twPage);
                    }

                    try
                    {
                        // Awaited with the shared token. If Reload or removal cancels it, the
                        // method returns and the new page is never attached.
                        var r = await new TweenRunner(tweenCancellationToken).AddProperties(tws.ToArray()).TweenAsync();
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }

                    var levelsCompleted = 0;

                    for (var index = 0; index < AlbumScreenCollectionPage.CollectionPageItemCount; ++index)
                    {
                        var item = page.Item[index];

                        item.ResetTransform();

                        var character = CharacterHandler.GetCharacterData(item.AlbumCharacter);

                        // A world counts as finished when completed levels plus one equals the
                        // world's level count.
                        var progress = LevelHandler.LevelsComplete(character.World) + 1;

                        if (progress == LevelHandler.GetWorldLevels(character.World))
                            ++levelsCompleted;

                        // An unlocked character shows its own frame and, on walkthrough pages, its
                        // name as the title. A locked one shows the Locked frame, waits for
                        // LoadCollectionCharacter with the page token, and gets the placeholder
                        // text on walkthrough pages.
                        if (GameProgressHandler.Instance.CharacterSelection.HasCharacterUnlocked(character.CharacterId))
                        {
                            item.MC_Image.gotoAndStop("Character" + character.CharacterId);

                            if (series.SeriesType == AlbumPageDataEntity.SeriesType.WalkThrough)
                            {
                                item.SetTitle(item.AlbumCharacter);
                                item.TitleInfo.text = item.AlbumCharacter;
                            }

                            item.SetEnabled(true);
                        }
                        else
                        {
                            item.MC_Image.gotoAndStop("Locked");
                            // Awaited one item at a time, so items after a locked one are filled
                            // only after its load returns.
                            await LoadCollectionCharacter(pageCancellationTokenSource.Token, character, item);
                            item.SetLocked(true);

                            if (series.SeriesType == AlbumPageDataEntity.SeriesType.WalkThrough)
                            {
                                item.SetTitle(AlbumPageDataHolder.GetUNString(MobilizationUtils.TID_Album_Placeholder));
                                item.TitleInfo.text = AlbumPageDataHolder.GetUNString(MobilizationUtils.TID_Album_Placeholder);
                            }
                            
                            item.SetEnabled(false);
                        }
                    }

                    // The displayed total is two less than the item count. When every item counts
                    // as finished, the numerator also drops by two, so a full page reads as two
                    // equal numbers.
                    if (levelsCompleted == AlbumScreenCollectionPage.CollectionPageItemCount)
                        levelsCompleted -= 2;
                    
                    collectionPage.TextCompletion.text = levelsCompleted + " / " +
                                                         (AlbumScreenCollectionPage.CollectionPageItemCount - 2);

                    tws.Clear();

                    // Both states start as FadeOut and Shrink, so this flip yields FadeIn and
                    // Enlarge.
                    twState = twState == TweenTransparency.TweenState.FadeOut
                        ? TweenTransparency.TweenState.FadeIn
                        : TweenTransparency.TweenState.FadeOut;
                    twScaleState = twScaleState == TweenScaleUniform.TweenState.Shrink
                        ? TweenScaleUniform.TweenState.Enlarge
                        : TweenScaleUniform.TweenState.Shrink;

                    if (this.collectionPage != null)
                    {
                        var twPage = new TweenProperties(this.collectionPage, 0.25f, true, EaseFunctions.EaseOutCubic);
                        new TweenTransparency(twPage, preventInteraction: false, toState: twState).Apply();
                        new TweenScaleUniform(twPage, 0.85f, 1.15f, twScaleState).Apply();

                        tws.Add(twPage);
                    }

                    // The new page replaces the field and joins Layer1; from here on,
                    // collectionPage is the page just filled.
                    this.collectionPage = page;
                    Layer1.AddChild(this.collectionPage);
                    
                    // Run without a token, so Reload does not cut this tween short.
                    await new TweenRunner().AddProperties(tws.ToArray()).TweenAsync();

                    // Walkthrough pages hold two fewer characters than the item count.
                    var itemPerPage = collectionPage.Series.SeriesType == AlbumPageDataEntity.SeriesType.WalkThrough
                                          ? AlbumScreenCollectionPage.CollectionPageItemCount - 2
                                          : AlbumScreenCollectionPage.CollectionPageItemCount;
                    // When fromLeft is false, a fixed count is passed with false as the second
                    // argument: 4, or 3 on walkthrough pages. Otherwise the per-page count from
                    // above is passed.
                    if (!fromLeft)
                        collectionPage.SetCharactersToPutToBack(collectionPage.Series.SeriesType != AlbumPageDataEntity.SeriesType.WalkThrough
                                                                    ? 4
                                                                    : 3,
                                                                false);
                    else
                        collectionPage.SetCharactersToPutToBack(itemPerPage);
                    
                    // Only the matched page is built, and both loops end here.
                    return;
                }
            }
        }

        /// <summary>
        /// Handles a tap on a page item. It sends analytics for unlocked characters, opens
        /// AlbumCharacterInfo, and moves the raised selection to the tapped item.
        /// </summary>
        private void CollectionItemTapped(object sender, TouchEventArgs touchEvent)
        {
            var item = (AlbumScreenCollectionPageItem) sender;
            
            if (GameProgressHandler.Instance.CharacterSelection.HasCharacterUnlocked(item.AlbumCharacter))
            {
                // Any series type other than Market is reported as walkthrough.
                string series = collectionPage.Series.SeriesType == AlbumPageDataEntity.SeriesType.Market ? "market" : "walkthrough";
                SendCollectionItemClickAnalyticsEvent(item.AlbumCharacter, series);
            }
            
            var character = CharacterHandler.GetCharacterData(item.AlbumCharacter);

            // The second argument is true while the character is still locked, so locked
            // characters open the info popup too.
            var albumInfo = new AlbumCharacterInfo(item.AlbumCharacter, 
                                                   !GameProgressHandler.Instance.CharacterSelection.HasCharacterUnlocked(character.CharacterId));
            AddChild(albumInfo);

            // Tapping the character that is already raised leaves the selection as it is. A
            // different character lowers the old item and raises the new one.
            if (LastSelectedCollectionPageItem != null)
            {
                if (LastSelectedCollectionPageItem.AlbumCharacter != character.CharacterId)
                {
                    LastSelectedCollectionPageItem.JumpOut();

                    item.JumpIn();

                    LastSelectedCollectionPageItem = item;
                }
            }
            else
            {
                item.JumpIn();
                LastSelectedCollectionPageItem = item;                
            }
        }

        /// <summary>
        /// Detaches tap handlers from the items of the page on screen and cancels pending loads and
        /// tweens. It then destroys the loaded objects and records this screen's type name as the
        /// last menu closed.
        /// </summary>
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            for (var i = 0; i < AlbumScreenCollectionPage.CollectionPageItemCount; ++i)
            {
                var item = collectionPage.Item[i];

                item.ButtonMode = false;
                item.MouseEnabled = false;
                item.RemoveEventHandlers<TouchEventArgs>(TouchEvent.TOUCH_TAP);
            }

            cancellationTokenSource?.Cancel();
            pageCancellationTokenSource?.Cancel();

            // Runs over the bag that was started for the current page.
            loadedCollectionCharacters.ParallelForEach(item => item.DestroyImmediate());

            cancellationTokenSource = null;
            pageCancellationTokenSource = null;
            
            // Invoked before being cleared, so any show, hide or fade-out tween still using it is
            // cancelled.
            tweenCancellationToken?.Invoke();
            tweenCancellationToken = null;
            
            CrossSessionData.Instance.AddDataToShare("LastOpenedMenuEnd", this.GetType().Name);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Logs the close before asking AppHandler to close the menu.
            SendAnalyticsEvent("Close");
            Close();
        }

        /// <summary>
        /// TouchPointID is reused to hold the whole-number x where the drag started, or where
        /// SwipeMove last turned a page.
        /// </summary>
        private void SwipeBegin(object sender, TouchEventArgs touchEvent)
        {
            touchEvent.TouchPointID = (int) touchEvent.LocalX;
        }

        /// <summary>
        /// No movement does nothing. A drag to the right goes to the left page, and a drag to the
        /// left goes to the right page.
        /// </summary>
        private void SwipeEnd(object sender, TouchEventArgs touchEvent)
        {
            if ((int) touchEvent.LocalX == touchEvent.TouchPointID)
                return;

            if (touchEvent.TouchPointID < (int) touchEvent.LocalX)
                BtnLeft_TouchTap(null, null);
            else
                BtnRight_TouchTap(null, null);
        }

        /// <summary>
        /// Turns a page mid-drag whenever the finger is 50 units or more from the stored x, then
        /// re-anchors there. Example: start 100, finger at 160 gives diff 60, so the left page
        /// opens and the new anchor is 160; SwipeEnd then measures from 160.
        /// </summary>
        private void SwipeMove(object sender, TouchEventArgs touchEvent)
        {
            var diff = touchEvent.LocalX - touchEvent.TouchPointID;
            if (!(Math.Abs(diff) >= 50))
                return;

            touchEvent.TouchPointID = (int) touchEvent.LocalX;

            if (diff > 0)
                BtnLeft_TouchTap(null, null);
            else if (diff < 0)
                BtnRight_TouchTap(null, null);
        }

        /// <summary>
        /// Both branches store ToCharacter, null included, and Reload then rebuilds the screen from
        /// that stored value.
        /// </summary>
        private void HandleRedirection(AlbumRedirection redirection)
        {
            if (redirection.ToCharacter != null)
                LastSelectedAlbumCharacter = redirection.ToCharacter;
            else
                LastSelectedAlbumCharacter = null;

            Reload();
        }

        /// <summary>
        /// Moves one page towards the first series; ignored once CurrentPageIndex has reached
        /// CollectionPageCount.
        /// </summary>
        private void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (sender != null)
                SendAnalyticsEvent("SwipeRight");

            if (CurrentPageIndex >= CollectionPageCount)
                return;

            LastSelectedAlbumCharacter = null;

            ++CurrentPageIndex;

            SetupCollectionsPage(CurrentPageIndex);
        }

        /// <summary>
        /// Moves one page towards the last page; ignored at 0.
        /// </summary>
        private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (sender != null)
                SendAnalyticsEvent("SwipeLeft");

            if (CurrentPageIndex <= 0)
                return;

            LastSelectedAlbumCharacter = null;
            
            --CurrentPageIndex;
            
            SetupCollectionsPage(CurrentPageIndex);
        }

        private void Close()
        {
            AppHandler.Instance.CloseMenu();
        }

        /// <summary>
        /// Fades out the same elements that the show animation faded in, leaves hints for the
        /// levels menu, and closes.
        /// </summary>
        private async void StartHideAnimation()
        {
            if (fadeObjects == null)
            {
                fadeObjects = new List<object>();

                fadeObjects.Add(textTitle);
                fadeObjects.Add(collectionPage);
                fadeObjects.Add(btnClose);
                fadeObjects.Add(collectionPage.btnLeft);
                fadeObjects.Add(collectionPage.btnRight);
            }

            var twTitle = new TweenProperties(textTitle, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twTitle, false, false).Apply();

            var twPage = new TweenProperties(collectionPage, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenScaleUniform(twPage, 0.75f, 1f).Apply();
            new TweenTransparency(twPage, false, false).Apply();

            var twBtn = new TweenProperties(btnClose, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtn, false, false).Apply();

            var twBtnLeft = new TweenProperties(collectionPage.btnLeft, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtnLeft, false, false).Apply();

            var twBtnRight = new TweenProperties(collectionPage.btnRight, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(twBtnRight, false, false).Apply();

            // Uses the same capture-and-replay handling of cancellation as StartShowAnimation.
            var hideToken = tweenCancellationToken;

            try
            {
                await new TweenRunner(hideToken).AddProperties(twTitle, twPage, twBtn, twBtnLeft, twBtnRight).TweenAsync();
            }
            catch (OperationCanceledException e)
            {
                if (e.CancellationToken == hideToken.Token)
                    await new TweenRunner().AddProperties(twTitle, twPage, twBtn, twBtnLeft, twBtnRight).TweenAsync();
                else
                    throw;
            }

            // Hands the levels menu a hide indicator and the section to animate: Section1 after a
            // non-walkthrough page, Section2 after a walkthrough page.
            CrossSessionData.Instance.AddDataToShare(CommonCrossDataTypes.LevelsMenuHideAnimIndicator, null);
            CrossSessionData.Instance.AddDataToShare(CommonCrossDataTypes.LastLevelIndicator, 
                                                     collectionPage.Series.SeriesType != AlbumPageDataEntity.SeriesType.WalkThrough
                                                         ? UIWorldSelection.WorldSateChangeAnimationType.Section1
                                                         : UIWorldSelection.WorldSateChangeAnimationType.Section2);

            // Clears the stored character so the next opening falls back to InitCollectionsPage.
            Data.LastSelectedAlbumCharacter = null;

            Close();
        }

        /// <summary>
        /// Rebuilds the screen in place, and does nothing while the screen is not on a stage.
        /// Cancelling the old tween token first makes waiting page setups return and makes show or
        /// hide tweens replay without a token. Both layers are then emptied and Start runs again.
        /// </summary>
        internal void Reload()
        {
            if (FlashStage == null)
                return;

            LastSelectedCollectionPageItem = null;

            tweenCancellationToken?.Invoke();
            tweenCancellationToken = new TweenCancellationToken();

            while (Layer1.NumChildren > 0)
                Layer1.RemoveChildAt(0);

            while (Layer2.NumChildren > 0)
                Layer2.RemoveChildAt(0);

            Start();
        }

        /// <summary>
        /// Rescales the book, page, arrows, close button and title by the DPI factor and tablet
        /// ratios. It then reapplies the width-based scale and centring used in OnAddedToStage.
        /// </summary>
        private void CenteringLandscape()
        {
                book.localScale *= Device.DpiFactor();
                book.y *= Device.DpiFactor();
            book.width = 1620 * AppConfig.GetTabletRatioScaleX();

            collectionPage.width = size().width / AppConfig.LogicalStageWidth;
            collectionPage.height = size().height / AppConfig.LogicalStageHeight;

            collectionPage.localScale *= Device.DpiFactor();
            collectionPage.y *= Device.DpiFactor();

            collectionPage.btnLeft.y = 0;
            collectionPage.btnRight.y = 0;

            var x = 0;

            collectionPage.btnLeft.scaleX *= AppConfig.GetTabletButtonRatioScaleX();
            collectionPage.btnLeft.scaleY *= AppConfig.GetTabletButtonRatioScaleY();

            collectionPage.btnRight.scaleX *= AppConfig.GetTabletButtonRatioScaleX();
            collectionPage.btnRight.scaleY *= AppConfig.GetTabletButtonRatioScaleY();

            var y = 0f;

            btnClose.scaleX *= AppConfig.GetTabletButtonRatioScaleX();
            btnClose.scaleY *= AppConfig.GetTabletButtonRatioScaleY();
            // (415 / 2) / −1080 is about −0.192, multiplied by the orientation factor.
            btnClose.transform.localPosition.y = (415f/2f)/-1080f * Device.OrientationFactor;
            // A 20-out-of-1080 offset, divided by the DPI factor, applied to half the screen
            // width; x is 0 here.
            btnClose.transform.localPosition.x = size().width * ((20f / 1080) / Device.DpiFactor()) / 2f + x;

            btnClose.CustomHorizontalCalibration = -x;
            btnClose.CustomVerticalCalibration = y;
            btnClose.UpdateResizingValue();

            btnClose.UpdateSortingOrder(btnClose.Depth);

            textTitle.scaleX *= AppConfig.GetTabletRatioScaleX();
            textTitle.scaleY *= AppConfig.GetTabletRatioScaleY();
            textTitle.x += x;

            Close();

            gameObject.transform.localScale = new Vector3(size().width / 1080f, size().width / 1080f, 1f);

            var s = (((1080f / 720f) * 1080f) - size().width) / 2f;
            var scaleBook = (size().height / size().width) / 2f;

            book.transform.center(x: true).transform.localPosition.x = -s * scaleBook;
            collectionPage.transform.center(x: true).transform.localPosition.x = -s;
            btnClose.transform.center(x: true).transform.localPosition.x = -s;
            textTitle.transform.center(x: true).transform.localPosition.x = -s;
        }

        /// <summary>
        /// Gets the BackKeyHandler depending on the state of the menu (visible and active)
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get => IsState(MenuState.Active) ? btnClose : null;
        }
    }
}
