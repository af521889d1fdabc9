/*
 * Confirmation screen for a captured photo, with keep, retake, share and close buttons. The photo
 * sits as a child of plaster, which is stretched to full screen and whose alpha drives a short
 * camera flash. SetPhoto loads an image file into that photo. Keep renders the photo (unless it
 * came from the album), raises the keep events and closes. Share renders, adds a watermark and
 * opens the iOS activity sheet. Close runs narrative follow-ups before removing the screen. The
 * fadeObjects list is shared by the slide-in and slide-out tweens, and the keep events are cleared
 * after each use so subscribers fire at most once per keep.
 */
#pragma warning disable RECS0036 // Expression is always null.
#pragma warning disable CS1572
#pragma warning disable CS1573
#pragma warning disable SA1309
#pragma warning disable SA1202
#pragma warning disable RECS0029 // Avoid using async lambda for a void returning method
namespace UserInterface.Screens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Game.Narrative;
    using Game.Scripts;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;
    using UserInterface.MovieClips;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    
    public class PhotoConfirmation : global::UserInterface.Components.UIMenu, global::Ixtarex.Aspects.IFastAccess
    {
        public global::UserInterface.Components.TemplateBg bg;
        
        public global::UserInterface.Components.UIButton btnClose;
        
        public global::UserInterface.Components.UIButton btnRetake;
        
        public global::UserInterface.Components.UIButton btnKeep;
        
        public global::UserInterface.MovieClips.ButtonPhotoShare btnShare;
        
        public global::Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        
        public global::Ixtarex.Engine.UI.Flash.Display.MovieClip photo;
        
        public global::Ixtarex.Engine.UI.Flash.Display.MovieClip plaster;
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action onKeepPhoto;
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action onKeepOld;
        
        public event Action OnKeepPhoto
        {
            add
            {
                this.onKeepPhoto += value;
            }
            
            remove
            {
                this.onKeepPhoto -= value;
            }
        }
        
        public event Action OnKeepOld
        {
            add
            {
                this.onKeepOld += value;
            }
            
            remove
            {
                this.onKeepOld -= value;
            }
        }
        
        /// <summary>
        /// Chooses the button layout and whether keep must render the photo first. A successful
        /// render sets it to true.
        /// </summary>
        private bool openedFromAlbum;
        
        /// <summary>
        /// When true, share builds a ".thumb.png" variant of the photo path.
        /// </summary>
        private bool inRetakeMode;
        
        /// <summary>
        /// Set through SetNarrative and compared in BtnClose_TouchTap to decide the narrative
        /// follow-ups.
        /// </summary>
        private string narrativeId;
        
        /// <summary>
        /// Buttons that the fade tweens run over. SlideOutButtons clears the list and refills it
        /// with all four buttons; SlideInButtons appends to it.
        /// </summary>
        private List<object> fadeObjects = new List<object>();
        
        private static System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        public override global::Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler
        {
            get
            {
                // The back key acts on btnClose, so it runs the same close path as a tap.
                return this.btnClose;
            }
        }
        
        public PhotoConfirmation(bool fromAlbum = false, bool inRetakeMode = false)
        {
        }
        
        public void SetNarrative(string narrativeId)
        {
            this.narrativeId = narrativeId;
        }
        
        private void OnClose(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            this.Close();
        }
        
        protected override void OnAddedToStage(object sender, System.EventArgs e)
        {
            global::Game.GameController gameController = global::Game.GameController.sk;
            this.textTitle.IsCSSEnabled = true;
            this.textTitle.RaisedHTMLText = gameController.localizationSetup.Get("UI_T_Photoconfirm_Title");
            // Plaster starts fully transparent, so the flash overlay stays hidden until Flash
            // runs.
            this.plaster.alpha = 0;
        }
        
        protected override void OnResize(object sender, System.EventArgs e)
        {
            base.OnResize(sender, e);
            global::UserInterface.Components.ResolutionHelper.PositionFullscreen(this);
            this.bg.SetSizeInPixels((int)this.X, (int)this.stage.StageHeight, 2, false);
            this.bg.Row = 0;
            this.bg.Col = 0;
            this.bg.Reparent(this);
            // Plaster is stretched to cover the screen. For example, an X of 2048 and a plaster
            // width of 512 give a scaleX of 4; scaleY uses the stage height the same way.
            this.plaster.scaleX = this.X / this.plaster.width;
            this.plaster.scaleY = this.stage.StageHeight / this.plaster.height;
        }
        
        public void Flash()
        {
            // A 0.05 s tween raises plaster alpha to 1. OnFlashFadedOut then snaps it back to 0,
            // giving a fast fade-in with an instant cut.
            global::Ixtarex.Engine.Tweener tween = new global::Ixtarex.Engine.Tweener().Target(this.plaster).Duration(0.05f).Properties("alpha", 1).OnComplete(new global::Ixtarex.Engine.TweenCallback(this.OnFlashFadedOut));
            // Alpha is reset before the tween is queued, so each flash starts from transparent
            // even if a previous one was interrupted.
            this.plaster.alpha = 0;
            global::Game.GameController gameController = global::Game.GameController.sk;
            gameController.TweenEngine.Add(tween);
        }
        
        private void SlideInButtons()
        {
            global::Game.GameController gameController = global::Game.GameController.sk;
            // Both icon textures are loaded to size the keep and retake icons at their native size
            // or fit them to it.
            global::Ixtarex.Engine.Texture templateTextureCheck = gameController.ContentManager.LoadTexture("UI/01_Templates/CheckMark.png");
            ResolutionHelper.FitImageOrKeepNativeSize(this.btnKeep.img_icon, templateTextureCheck.Width, templateTextureCheck.Height);
            global::Ixtarex.Engine.Texture templateTexture = gameController.ContentManager.LoadTexture("UI/01_Templates/UI_X.png");
            ResolutionHelper.FitImageOrKeepNativeSize(this.btnRetake.img_icon, templateTexture.Width, templateTexture.Height);
            if (this.openedFromAlbum)
            {
                // Album layout: share is centred under the scaled photo. Retake sits below it on
                // the left edge of the photo, and keep sits below it right-aligned to the photo's
                // right edge.
                this.btnShare.x = this.plaster.x + this.plaster.scaleX * this.photo.width / 2 - this.btnShare.scaleX * this.btnShare.width / 2;
                this.btnShare.y = this.plaster.y + this.plaster.scaleY * this.photo.height;
                this.btnRetake.x = this.plaster.x;
                this.btnRetake.y = this.btnShare.y + this.btnShare.scaleY * this.btnShare.height;
                this.btnKeep.x = this.plaster.x + this.plaster.scaleX * this.photo.width - this.btnKeep.scaleX * this.btnKeep.width;
                this.btnKeep.y = this.btnShare.y + this.btnShare.scaleY * this.btnShare.height;
                this.fadeObjects.Add(this.btnRetake);
                this.fadeObjects.Add(this.btnKeep);
                this.fadeObjects.Add(this.btnShare);
            }
            else
            {
                // Non-album layout places the buttons in a row to the right of the photo. The free
                // space is the gap between the photo's scaled right edge and the stage edge.
                double distanceToScreenEdge = this.stage.StageWidth - (this.plaster.x + this.plaster.scaleX * this.photo.width);
                // win holds the retake width before any rescale. The later placement check
                // therefore repeats the same decision as the scaling check.
                double win = this.btnRetake.width * this.btnRetake.scaleX;
                // Stages at least 2048 wide skip the shrink-to-fit step entirely.
                bool ipadSizedWindow = this.stage.StageWidth >= (1024 * 2);
                if (ipadSizedWindow == false)
                {
                    if (win > (distanceToScreenEdge / 2))
                    {
                        // Both buttons are scaled to half the gap. For example, a 300 px gap with
                        // win 200 > 150 gives a scale of 150 / btnRetake.width, so each button
                        // becomes 150 wide.
                        this.btnRetake.scaleY = this.btnRetake.scaleX = this.btnKeep.scaleY = this.btnKeep.scaleX = (float)(distanceToScreenEdge / 2) / this.btnRetake.width;
                    }
                }
                this.btnRetake.x = this.plaster.x + this.plaster.scaleX * this.photo.width;
                this.btnRetake.y = this.plaster.y;
                this.btnKeep.x = this.btnRetake.x + this.btnRetake.scaleX * this.btnRetake.width;
                this.btnKeep.y = this.plaster.y;
                this.fadeObjects.Add(this.btnKeep);
                if (ipadSizedWindow == false)
                {
                    if (win > (distanceToScreenEdge / 2))
                    {
                        // After shrinking, retake's right edge lands at the middle of the gap and
                        // keep's right edge at the stage edge.
                        this.btnRetake.x = this.plaster.x + this.plaster.scaleX * this.photo.width + distanceToScreenEdge / 2 - this.btnRetake.width * this.btnRetake.scaleX;
                        this.btnKeep.x = this.plaster.x + this.plaster.scaleX * this.photo.width + distanceToScreenEdge - this.btnKeep.width * this.btnKeep.scaleX;
                    }
                }
                // Share follows directly to the right of keep, at the same y.
                this.btnShare.x = this.btnKeep.x + this.btnKeep.scaleX * this.btnKeep.width;
                this.btnShare.y = this.btnKeep.y;
                this.fadeObjects.Add(this.btnRetake);
                this.fadeObjects.Add(this.btnShare);
            }
            // Close is right-aligned to the stage width.
            this.btnClose.x = this.stage.width - this.btnClose.width;
            this.fadeObjects.Add(this.btnClose);
            // Every faded button starts at alpha 0, so the tween that follows fades them all in.
            foreach (object o in this.fadeObjects)
            {
                ((global::Ixtarex.Engine.UI.Flash.Display.DisplayObject)o).alpha = 0;
            }
            // Linear alpha fade from 0 with a 0.6 s delay and a 0.8 s duration across the
            // fadeObjects list.
            gameController.TweenEngine.Add(new global::Game.Tweeners.TweenerExt(gameController.TweenEngine).SetTarget(-2).SetProperty("alpha").SetTargetStart(0).SetEquation(new global::Ixtarex.Engine.UI.MathTweensy.Equations.Linear()).SetDelay(0.6f).SetDuration(0.8f).SetTargetStep(3).SetTweenTargetObject(this.fadeObjects));
        }
        
        private void SlideOutButtons()
        {
            this.fadeObjects.Clear();
            this.fadeObjects.Add(this.btnRetake);
            this.fadeObjects.Add(this.btnKeep);
            this.fadeObjects.Add(this.btnShare);
            this.fadeObjects.Add(this.btnClose);
            global::Game.GameController gameController = global::Game.GameController.sk;
            // All four buttons fade to alpha 0 over 0.2 s with a linear curve.
            gameController.TweenEngine.Add(new global::Game.Tweeners.TweenerExt(gameController.TweenEngine).SetTarget(-2).SetProperty("alpha").SetTargetEnd(0).SetEquation(new global::Ixtarex.Engine.UI.MathTweensy.Equations.Linear()).SetDuration(0.2f).SetTweenTargetObject(this.fadeObjects));
        }
        
        public void SetPhoto(string photoPath)
        {
            this.plaster.alpha = 0;
            // The loaded texture is converted to bitmap data and passed to
            // AssignOrDisposeBitmapData, which replaces the shown photo.
            this.AssignOrDisposeBitmapData(global::Ixtarex.Engine.Texture.FromFile(photoPath, true, true).AsBitmapData());
        }
        
        private void AssignOrDisposeBitmapData(BitmapData bitmapData)
        {
            // The previous photo clip is disposed before a new one is created, so repeated
            // SetPhoto calls do not build up clips inside plaster.
            if (this.photo != null)
            {
                this.photo.Dispose();
            }
            this.photo = new global::Ixtarex.Engine.UI.Flash.Display.MovieClip();
            this.photo.addChild(new global::Ixtarex.Engine.UI.Flash.Display.Bitmap(bitmapData));
            // The photo becomes a child of plaster, so it scales with plaster. SlideInButtons
            // reads the photo's width and height for layout.
            this.plaster.addChild(this.photo);
        }
        
        private async void BtnKeep_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (this.openedFromAlbum == false)
            {
                this.HideMenu();
                global::Game.GameController gameController = global::Game.GameController.sk;
                // The saved path is the photo name with a ".png" extension inside PhotoDirectory;
                // for example "shot.jpg" becomes PhotoDirectory/"shot.png".
                string photoPath = System.IO.Path.Combine(global::Game.Utilities.FileSystemPersistentData.instance.PhotoDirectory, global::System.IO.Path.ChangeExtension(gameController.likeAPhotoPath, ".png"));
                this.SetPhoto(photoPath);
                // Waiting one frame lets the newly set photo display before the render starts.
                await this.WaitAFrame();
                string finalPhotoPath = await gameController.likeAPhoto.RenderToImageAsync();
                // A null result means the render failed. In that case RestoreAll runs and the
                // screen closes without raising either keep event.
                if (finalPhotoPath != null)
                {
                    this.openedFromAlbum = true;
                    if (this.onKeepPhoto != null)
                    {
                        this.onKeepPhoto();
                    }
                    // Both delegate fields are cleared after raising, so a later keep does not
                    // notify the same subscribers again.
                    this.onKeepPhoto = null;
                    this.onKeepOld = null;
                    this.Close();
                }
                else
                {
                    gameController.likeAPhoto.RestoreAll();
                    this.Close();
                }
            }
            else
            {
                // From the album, no render happens. OnKeepPhoto and then OnKeepOld are raised in
                // that order before closing.
                if (this.onKeepPhoto != null)
                {
                    this.onKeepPhoto();
                }
                if (this.onKeepOld != null)
                {
                    this.onKeepOld();
                }
                this.onKeepPhoto = null;
                this.onKeepOld = null;
                this.Close();
            }
        }
        
        private void BtnRetake_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }
        
        private async void BtnShare_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            this.HideMenu();
            global::Game.GameController gameController = global::Game.GameController.sk;
            string photoPath = gameController.likeAPhotoPath;
            // For album photos, the ".png" copy in PhotoDirectory is shown and given a frame to
            // display before rendering, as in keep.
            if (this.openedFromAlbum)
            {
                photoPath = System.IO.Path.Combine(global::Game.Utilities.FileSystemPersistentData.instance.PhotoDirectory, global::System.IO.Path.ChangeExtension(gameController.likeAPhotoPath, ".png"));
                this.SetPhoto(photoPath);
                await this.WaitAFrame();
            }
            string finalPhotoPath = await gameController.likeAPhoto.RenderToImageAsync();
            if (finalPhotoPath != null)
            {
                this.openedFromAlbum = true;
            }
            if (this.inRetakeMode)
            {
                photoPath = System.IO.Path.ChangeExtension(gameController.likeAPhotoPath, ".thumb.png");
            }
            photoPath = System.IO.Path.Combine(global::Game.Utilities.FileSystemPersistentData.instance.PhotoDirectory, photoPath);
            Ixtarex.Engine.Texture watermark = gameController.FlashEngine.LoadTexture("UI/Wall/ShareTexts/CitizenPolaroid.png");
            global::System.Threading.Tasks.Task<bool> getWatermarkTask = this.renderingManager.AddWatermark(finalPhotoPath, watermark , 18.5f , 18.5f, 8 , 5 , default(float));
            bool watermarkAdded = await getWatermarkTask;
            // The watermarked render is shared when AddWatermark reports success. Otherwise the
            // un-watermarked likeAPhoto.PhotoPath is used.
            var nsObjectsToShare = new Foundation.NSObject[]{ UIKit.UIImage.FromFile(watermarkAdded == true ? finalPhotoPath : gameController.likeAPhoto.PhotoPath) };
            var activityViewController = new UIKit.UIActivityViewController(nsObjectsToShare, new UIKit.UIActivity[] { });
            UIKit.UIViewController rootViewController = UIKit.UIApplication.SharedApplication.KeyWindow.RootViewController;
            // On iPad, UIKit shows the activity sheet as a popover, which needs an anchor. The
            // anchor is the share button's static rectangle, with any arrow direction allowed.
            if (UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad)
            {
                activityViewController.ModalPresentationStyle = UIKit.UIModalPresentationStyle.Popover;
                activityViewController.PopoverPresentationController.SourceView = rootViewController.View;
                UIKit.UIPopoverPresentationController presentationController = activityViewController.PopoverPresentationController;
                // The sheet is presented only when a popover controller exists, so on iPad a null
                // controller leaves nothing on screen.
                if (presentationController != null)
                {
                    presentationController.PermittedArrowDirections = UIKit.UIPopoverArrowDirection.Any;
                    CoreGraphics.CGRect sourceRect = new CoreGraphics.CGRect(ButtonPhotoShare.btn_share_x, ButtonPhotoShare.btn_share_y, ButtonPhotoShare.btn_share_width, ButtonPhotoShare.btn_share_height);
                    presentationController.SourceRect = sourceRect;
                    presentationController.SourceView = rootViewController.View;
                    rootViewController.PresentViewController(activityViewController, true, null);
                }
            }
            else
            {
                // On other devices the sheet is presented modally from the key window's root view
                // controller, with animation.
                UIKit.UIViewController nonNullableRootViewController = rootViewController;
                bool shouldPresentAnimation = true;
                nonNullableRootViewController.PresentViewController(activityViewController, shouldPresentAnimation, null);
            }
        }
        
        private async void BtnClose_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            global::Game.GameController gameController = global::Game.GameController.sk;
            // If the photo-taken trigger file loads, the replay visit for its first visit is
            // looked up. That visit's effect is applied when found.
            global::Game.Scripts.Narrative.Trigger photo_taken_trigger = gameController.ContentManager.LoadFile<global::Game.Scripts.Narrative.Trigger>("UI/27_NarrativeScripts/Quests/Quest0_PhotoTaken.xau");
            if (photo_taken_trigger != null)
            {
                global::Game.Scripts.Narrative.Visit photo_taken_visit = gameController.NarrativeManager.FindReplaySPVisit(photo_taken_trigger.FirstVisit);
                if (photo_taken_visit != null)
                {
                    global::Game.Narrative.Logic.ApplyVisitEffect(photo_taken_visit);
                }
            }
            // An ordinal, case-sensitive match on one fixed narrative id reopens the archived
            // snapshot after a frame. The result is stored in PhotoAlreadyTakenInScript.
            if (string.Compare(this.narrativeId, "BDB55C7E-9CF7-11E3-8147-405EE049CD83", false) == 0)
            {
                global::Game.Narrative.RecreateNarrativePhoto rnp = new global::Game.Narrative.RecreateNarrativePhoto();
                await this.WaitAFrame();
                gameController.PhotoAlreadyTakenInScript = await rnp.OpenArchivedSnapshot();
            }
            // When a narrative id is set and any NarrativeStep referencing the cached key is a
            // RemoveIcon step, the dialog is handled with ThisSeeYouLater for that id.
            if (this.narrativeId != null && (from step in global::Game.GameController.sk.FindAllReferences(Resources.R.Data.NarrativeTable.ExtractXAUKey(Resources.R.UI.S01_NarrativeScripts.Quests.Quest0_PhotoTaken_xau.NARRATIVE_ACTIVATE_POI_NOUSE.CACHED_NAME), typeof(global::Game.DataTables.NarrativeStep)).OfType<global::Game.DataTables.NarrativeStep>() where step.Type == global::Game.DataTables.NarrativeStep.StepType.RemoveIcon select step).FirstOrDefault() != null)
            {
                gameController.HandleNarrativeDialog(global::Game.GameController.NarrativeDialogResult.ThisSeeYouLater, narrativeId);
            }
            this.Close();
        }
        
        private void OnFlashFadedOut(object obj)
        {
            // Runs when the flash tween completes and returns plaster to transparent. The null
            // check covers a plaster that is gone by then.
            if (this.plaster != null)
            {
                this.plaster.alpha = 0;
            }
        }
        
        private void Close()
        {
            if (this.stage != null)
            {
                if (this.btnClose != null)
                {
                    global::Game.GameController gameController = global::Game.GameController.sk;
                    // Detaching the tap handler and stopping btnClose's tweens mean a further tap
                    // no longer runs BtnClose_TouchTap while the screen is removed.
                    this.btnClose.TouchTap -= this.BtnClose_TouchTap;
                    gameController.TweenEngine.RemoveTweens(this.btnClose);
                    this.btnClose.visible = false;
                }
                var thisScreenId = this.rightScreenStackId;
                this.stage.RemoveScreen(thisScreenId);
            }
        }
        
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
