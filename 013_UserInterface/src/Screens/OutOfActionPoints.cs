/*
 * Shows the out-of-action-points message screen and animates it in and out. OnAddedToStage fills
 * the text from the tutorials table or the level data and colours the two side texts. It then
 * starts HandleOutOfLivesRedirection, which attaches the tap handlers after a short delay, and
 * starts the show tweens. The close button's tween hands off to IdleAnim, which keeps the arrow
 * spinning by queuing itself again. A tap on either button goes to Close, which detaches the
 * handlers and runs StartHideAnimation; its last tween hides the screen and, in tutorial mode,
 * redirects to the OutOfLives screen.
 */
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Components;
using UserInterface.Redirections;
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Screens
{
	[FastAccessProvider(false)]
	public partial class OutOfActionPoints : UIMenu
	{
		/// <summary>
		/// The new modifier gives this screen its own nested Redirection type, hiding one with the
		/// same name inherited from the base menu.
		/// </summary>
		public new class Redirection : UserInterface.Redirections.Redirection {}

		#region MovieClips

		public TemplateBg bg = null;
		public Textfield textOutOfActionPoints = null;
		public Textfield textLeft = null;
		public Textfield textRight = null;
		/// <summary>
		/// btnClose and btnPlay are assigned by SetFastValue in the FastAccess part of this class;
		/// they are the only fields listed in its map.
		/// </summary>
		public UIButton btnClose = null;
		public UIButton btnPlay = null;
		public MovieClip picture = null;
		public MovieClip arrow = null;
		public MovieClip star = null;

		#endregion

		#region Properties

		/// <summary>
		/// Determines if we're checking if we have enough action points or not
		/// </summary>
		private bool isTutorial = false;

		#endregion

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OutOfActionPoints(bool isTutorial = false)
		{
			// When true, OnAddedToStage shows the two tutorial messages instead of the level's
			// text, and the hide animation ends with a redirect to OutOfLives.
			this.isTutorial = isTutorial;
		}

		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Async void: it returns to the caller at the await, so the handlers are attached about
		/// 456 ms later and taps made before then do nothing. Both buttons share the close handler,
		/// so Play and Close act the same on this screen.
		/// </summary>
		private async void HandleOutOfLivesRedirection(OutOfLives.Redirection obj)
		{
			await Task.Delay(456);
			btnClose.TouchTap += BtnClose_TouchTap;
			btnPlay.TouchTap += BtnClose_TouchTap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			// The base setup runs first so the child display objects used below are ready.
			base.OnAddedToStage(sender, e);
			
			var tutorialData = App.DataProxy.DataLogicController.GetActiveGroup().TutorialsTable;
			var currentLevelData = App.DataProxy.DataLogicController.GetActiveGroup().LevelData ;
			
			// Tutorial mode writes only the left and right texts; otherwise only
			// textOutOfActionPoints is written, and only when the level supplies non-empty text,
			// so an empty value keeps whatever text the field already shows.
			if (this.isTutorial)
			{
				textLeft.SetText(tutorialData.ActionPointsMessageOne);
				textRight.SetText(tutorialData.ActionPointsMessageTwo);
			}
			else
			{
				if(!string.IsNullOrEmpty(currentLevelData.NoActionPointsText))
				{
					string text = currentLevelData.NoActionPointsText;
					
					// Turns the two characters backslash and n in the data into real line breaks.
					// For example, the stored text "Line one\nLine two" becomes two lines. The
					// replacement contains no backslash, so one pass removes every occurrence and
					// the loop then ends.
					while (text.Contains("\\n"))
					{
						text = text.Replace("\\n", Environment.NewLine);
					}
					
					textOutOfActionPoints.SetText(text);
				}
			}
			
			// Not awaited: the call only schedules the delayed handler hookup, and the rest of
			// this method runs right away.
			HandleOutOfLivesRedirection( null );
			
			var leftDocument = textLeft.GetTextDocument();
			var rightDocument = textRight.GetTextDocument();
			
			// Both side texts shrink to fit. The left one takes the group's ScreenTextColor and
			// the right one takes CoinItemsTextColor, each converted from an RGBA value into a
			// TextFormat colour.
			leftDocument.AutoSize = TextAutoSize.SHRINK;
			var parSc = App.DataProxy.DataConfig.GetGroupParametersConfigData().ScreenTextColor;
			var parColor = new TextFormat() { Color = parSc.Value.ToUtils().ColorFromRGBA()} ;
			leftDocument.SetTextFormat(parColor);
			rightDocument.AutoSize = TextAutoSize.SHRINK;
			var parG = App.DataProxy.DataConfig.GetGroupParametersConfigData().CoinItemsTextColor;
			var parG2 = new TextFormat() { Color = parG.Value.ToUtils().ColorFromRGBA()} ;
			rightDocument.SetTextFormat(parG2);
			
			// With wrapping on as well, long tutorial messages break into lines before the shrink
			// applies.
			textLeft.sizeOverflow = TextLineSizeOverflow.WRAP;
			textRight.sizeOverflow = TextLineSizeOverflow.WRAP;

			// Started last, after the texts and formats are set, so the tweens animate the final
			// content.
			StartShowAnimation();
		}

		/// <summary>
		/// Starts the animations that play when this screen is shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartShowAnimation()
		{
			// Slide animation
			btnClose.PivotX = Width / 2;
			// The pivots are set to half of the screen's Width, not half of each object's own
			// width.
			btnPlay.PivotX = Width / 2;
			picture.PivotX = Width / 2;

			TweenProperties btnCloseTp = new TweenProperties();
			// The x target equals the current X, so the elastic tween settles at the same
			// position; the visible change is scaleX easing to 0.9.
			btnCloseTp.x = btnClose.X;
			btnClose.PivotY = Height * 0.5f;
			btnCloseTp.scaleX = 0.9f;
			// Only this tween starts the idle loop, so the arrow begins spinning about 0.66 s
			// after the screen is shown.
			btnCloseTp.onComplete = IdleAnim;

			btnCloseTp.ease = Elastic.EaseOut;
			btnCloseTp.duration = 0.66f;
			btnClose.Tweener.AddTween(btnCloseTp);

			TweenProperties btnPlayTp = new TweenProperties();
			btnPlayTp.x = btnPlay.X;
			btnPlay.PivotY = 0;
			btnPlayTp.ease = Elastic.EaseOut;
			btnPlayTp.duration = 0.66f;
			btnPlay.Tweener.AddTween(btnPlayTp);

			TweenProperties pictureTp = new TweenProperties();
			pictureTp.x = picture.X;
			picture.PivotY = picture.Height * 0.5f;
			// The delay of 0.2 s plus the duration of 0.66 s means the picture finishes its full
			// turn about 0.86 s after the show starts.
			pictureTp.rotation = 360.0f;
			pictureTp.delay = 0.2f;
			pictureTp.ease = Elastic.EaseOut;
			pictureTp.duration = 0.66f;
			picture.Tweener.AddTween(pictureTp);
		}

		/// <summary>
		/// Starts an infinite loop animation which plays at the end of the stack show animation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IdleAnim(object sender)
		{
			// Rotate Wheel
			TweenProperties wheelTp = new TweenProperties();
			// Alternates the target. If the arrow rests at 0 it turns to 360; at any other angle
			// it turns back to 0. This makes each pass visibly rotate instead of tweening to the
			// angle it already has.
			wheelTp.rotation = (arrow.Rotation == 0.0f) ? 360.0f : 0.0f;
			wheelTp.duration = 2.33f;
			wheelTp.ease = Linear.EaseNone;
			arrow.Tweener.AddTween(wheelTp);

			var tp = new TweenProperties();
			tp.rotation = 360.0f;
			tp.delay = 0.25f;
			tp.ease = Elastic.EaseOut;
			tp.duration = 0.45f;
			// Re-registering IdleAnim as this tween's completion callback makes the loop endless
			// until StartHideAnimation removes the arrow's tweens.
			tp.onComplete = IdleAnim;
			arrow.Tweener.AddTween(tp);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);

			// The background is stretched to the full menu size before anything is placed over it.
			bg.SetSizeGame(base.Width, base.Height);

			picture.X = Width * 0.5f;

			// Centres the button over the game background. For example, with BgGame.X = 0,
			// BgGame.Width = 800 and a button 200 wide, X = 0 + (400 − 100) × 1 = 300.
			btnClose.X = BgGame.X + ((BgGame.Width*0.5f) - (btnClose.Width/2))*1;
			btnPlay.X = BgGame.X + ((BgGame.Width*0.5f) - (btnPlay.Width/2))*1;
			// The arrow and star are placed on the picture's horizontal centre, so all three stay
			// stacked after a resize.
			arrow.X = picture.X;
			star.X = picture.X;
		}
		#endregion

		#region Button Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Reached from either button; with the handlers already detached inside Close, later
			// taps during the hide animation cannot run Close again.
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{
			// The tracking event is sent whenever IsVip is anything other than true.
			if(this.IsVip != true)
				ReporterAPI.trackADPushEvent("openlivesreferral_close", "{}", "{}");
			
			// Make sure that all the event listeners are removed
			RemoveButtonListeners();

			// Listeners are detached before the hide tweens start, so a tap during the exit
			// animation cannot start a second close.
			StartHideAnimation();
		}

		#endregion

		/// <summary>
		/// Starts the animations that plays when this screen is hidden.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartHideAnimation()
		{
			btnPlay.Tweener.RemoveTweens();
			// Removing the arrow's tweens also ends the IdleAnim loop, which would otherwise keep
			// queuing new spins on the closing screen.
			arrow.Tweener.RemoveTweens();
			picture.Tweener.RemoveTweens();

			TweenProperties btnPlayClosingTp = new TweenProperties();
			// The buttons slide apart by a quarter of the screen width: Play moves right and Close
			// moves left. With Width = 800 each moves 200 px.
			btnPlayClosingTp.x = btnPlay.X + Width * 0.25f;
			btnPlayClosingTp.ease = Elastic.EaseOut;
			btnPlayClosingTp.duration = 0.66f;
			btnPlay.Tweener.AddTween(btnPlayClosingTp);

			TweenProperties btnCloseClosingTp = new TweenProperties();
			btnCloseClosingTp.x = btnClose.X - Width * 0.25f;
			btnCloseClosingTp.ease = Elastic.EaseOut;
			btnCloseClosingTp.duration = 0.66f;
			btnClose.Tweener.AddTween(btnCloseClosingTp);

			TweenProperties pictureClosingTp = new TweenProperties();
			pictureClosingTp.rotation = 360.0f;
			pictureClosingTp.ease = Elastic.EaseOut;
			pictureClosingTp.duration = 0.66f;
			// Hide runs only when the picture's spin completes, so the screen stays up for the
			// full 0.66 s exit animation.
			pictureClosingTp.onComplete = (object o) => { Hide(); 
				if(this.isTutorial)
				{	
					// Tutorial mode follows the close with the OutOfLives screen, using the
					// default currency type and a named comeback screen.
					Redirect(new OutOfLives.Redirection(default(CurrencyType)) { ComeBackScreen = "SmoothlySendToLevelStartScreen" });
				}
			};
			picture.Tweener.AddTween(pictureClosingTp);
		}

		/// <summary>
		/// Makes sure that all the event listeners are removed
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveButtonListeners()
		{
			// Uses the same handler that was attached to both buttons in
			// HandleOutOfLivesRedirection.
			btnClose.TouchTap -= BtnClose_TouchTap;
			btnPlay.TouchTap -= BtnClose_TouchTap;
		}

		#region Properties
		
		/// <summary>
		/// Exposes the close button as this menu's back-key handler object.
		/// </summary>
		public override InteractiveObject BackKeyHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return btnClose; }
		}

		#endregion
	}
}
