/*
 * Character details menu. Its logic decides whether a play option may be offered for the selected
 * character, and it prepares the unlock token to show a photo wall redirection. The selected entry
 * is currentCharacters[CurrentCharacterIndex], which canShowPlayButton reads, so the list and the
 * index must agree before that property is read. LoadPhotoWallRedirectionForCharacter runs as a
 * token OnStart handler, as its removal from token.OnStart shows. Once a redirection with images
 * for the current album group has loaded, it detaches itself, chains StartTokenHideAnimation to
 * the token's OnEnd and turns on the token's per-frame updates.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Threading;
	using System.Collections.Generic;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Reactive.Subjects;
	using System.Reactive.Concurrency;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Ixtarex.Util;
	using Game;
	using static Game.Constants;
	using Game.DataTables;
	using static PhotoWall;
	using UserInterface.MovieClips;
	using UserInterface.Components;
	using Game.Components;

	public partial class CharacterDetails : UIMenu, IFastAccess
	{
		public MovieClip bgSky;

		public TemplateBg bg;

		public TemplateBg unlockedBg;

		public TemplateBg starryBg;

		public Textfield textCharacterName;

		public IPLogo logo;

		public MovieClip render;

		public CharacterUnlockToken token;

		public CharacterDetailsPanel panel;

		public UIButton btnLeft;

		public UIButton btnRight;

		public UIButton btnPlay;

		public UIButton btnShow;
		public UIButtonBuy btnBuy;

		public UIButton btnClose;

		/// <summary>
		/// Position of the selected character in currentCharacters. The play check indexes the list
		/// with it, so a value outside 0..Count-1 makes that indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private int CurrentCharacterIndex;

		private GameObject unlockedBgStarsObject;

		/// <summary>
		/// True only when GameSettings enables limited-mode play, LimitedModeHelper allows entering
		/// it, and the selected character is either unlocked or meets the save-data workaround
		/// computed below.
		/// </summary>
		private bool canShowPlayButton {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get	{
				// Added due to legacy save data which may have locked characters not having a usable campaign.
				// In such cases, allow the player to 'play' with said character as workaround; BUT only if they
				// have at least 1 level unlocked.
				if (currentCharacters.Count == 0 || campaign == null) {
					// An empty list or a null campaign ends the check here, before the indexer or
					// GetCampaignData can run on missing data.
					return false;
				}

				// The workaround holds when the campaign's levelBlocker is above the profile's
				// levelBlockerState and the local plus global completed count exceeds one. Blocker
				// 5 against state 3 with 4 levels done gives true; the same values with 1 level
				// done give false.
				var lockedCharacterNoCampaign = (
					campaign.GetCampaignData().levelBlocker > Data.GetSaveProfile().levelBlockerState &&
					Win.QuickFunctions.GetTotalCompletedLevelsLocalAndGlobal() > 1);

				// && evaluates left to right, so the character's Unlocked flag is read only after
				// both mode checks pass.
				return GameSettings.EnablePLCsWithProgress && LimitedModeHelper.CanEnterLimitedMode()
					&& (currentCharacters[CurrentCharacterIndex].Unlocked || lockedCharacterNoCampaign);
			}
		}

		private CancellationTokenSource cancellationTokenSource;
		/// <summary>
		/// Assigned by LoadPhotoWallRedirectionForCharacter when a loaded redirection has images
		/// for the album group.
		/// </summary>
		private PhotoWallRedirection photoWallRedirection;
		private string albumIslandLocation;
		private List<CharacterData> currentCharacters;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterDetails(string characterId, bool ShowCharacterUnlockProgress = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRedirections()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartTokenAnimation()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SwipeBegin(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SwipeEnd(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SwipeMove(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FindAndSetCharacter()
		{


		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnShow_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RedirectToEvent(string characterId)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFocusIn(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void LoadPhotoWallRedirectionForCharacter()
		{

			// Because this is async void, callers cannot await it or catch its exceptions. The
			// lines after the await run only once loading completes.
			var redirection = await PhotoWallRedirection.Load();

			// If the loaded redirection has no images for this group, nothing changes and the
			// handler stays on token.OnStart, so the next token start tries the load again.
			if (redirection.containsImagesForGroupId(Data.GetPhotoWallAlbumGroup()))
			{
				photoWallRedirection = redirection;
				// Removing the handler after a successful load stops later token starts from
				// loading again.
				token.OnStart -= LoadPhotoWallRedirectionForCharacter;
				token.OnEnd += StartTokenHideAnimation;
				// Enabled after the OnEnd subscription, so StartTokenHideAnimation is already
				// attached when the per-frame updates begin.
				token.EnterFrameOn();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetComingSoon()
		{

		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void SetCharacter(CharacterData characterData)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get => (base.BackKeyHandler); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartTokenHideAnimation()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CharacterDetails_EnterFrameOnTokenHideAnimation(object sender = null, EventArgs e = null)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartHideAnimation()
		{

		}
	}

}
