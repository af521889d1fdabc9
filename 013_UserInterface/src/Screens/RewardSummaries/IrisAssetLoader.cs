/*
 * Renders a character reward's weapon through the Iris renderer and shows it as the summary's last
 * item. Init creates a cancellation source and takes one loading-queue slot, and LoadAsset starts
 * the render. RewardAnim then runs at most once, on load completion or when Dispose cancels, and
 * frees that slot. Dispose cancels before base.Dispose so that RewardAnim still sees the screen.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Ixtarex.Engine;
using Game.Characters;
using Ixtarex.CaptainPlanet;
using Constants = Game.Rendering.Constants;
using Game.Rewards;
using Game.DataTables;

namespace UserInterface.Screens.RewardSummaries
{
	public class IrisAssetLoader: AssetLoader
	{
		CancellationTokenSource cancellationTokenSource;
		CancellationTokenRegistration registration;

		string Description
		{
			get
			{
				// Builds the render key from each character item's type, weapon and armor, plus
				// the reward itself.
				var stringBuilder = new StringBuilder();
				foreach (var reward in screen.data.CharacterItems)
				{
					var row = reward.ActualReward.GetRow();
					stringBuilder.Append(row.Type);
					stringBuilder.Append(row.Weapon);
					stringBuilder.Append(row.Armor);
					stringBuilder.AppendInstance(reward);
				}

				return stringBuilder.ToStringAndDispose();
			}
		}

		public override void Dispose()
		{
			cancellationTokenSource?.Cancel();
			cancellationTokenSource?.Dispose();
			cancellationTokenSource = default;
			base.Dispose();
		}

		protected override void Init()
		{
			cancellationTokenSource = new();
			screen.loadingQueue.Add(1);
		}

		public override void LoadAsset()
		{
			var cancellationToken = cancellationTokenSource.Token;
			// Once this is registered, cancelling the source calls RewardAnim(false), so a
			// disposed loader still frees its queue slot.
			registration = cancellationToken.Register(_ => RewardAnim(false), default);

			IrisRenderer.LoadIrisContent(Description, default, result =>
			{
				if (!cancellationToken.IsCancellationRequested)
					RewardAnim(result);
			});
		}

		void RewardAnim(bool result)
		{
			// The registration is dropped before cancelling so that the Cancel below does not
			// re-enter RewardAnim. The cancel also makes a late load callback do nothing.
			registration.Dispose();
			if (!cancellationTokenSource.IsCancellationRequested)
				cancellationTokenSource.Cancel();

			screen.loadingQueue.Remove();
			// The slot is freed even when nothing is shown, because a failed load or a screen
			// still in Init stops here.
			if (screen.CurrentState == Screen.State.Init || !result)
				return;

			var root = screen.mcItemInfo;
			const int ICON_WIDTH = 430;
			const int ICON_HEIGHT = (int) (ICON_WIDTH / Constants.SMALL_IMAGE_ASPECT_RATIO);
			var iconSizeVec = new Vec2D<uint>((uint) ICON_WIDTH, (uint) ICON_HEIGHT);
			var reward = (CharacterRewardRuntime) screen.data.CharacterItem.ActualReward;
			var row = reward.Row;
			var weapon = row.GetWeapon();
			var weaponIcon = weapon.WeaponIcon;
			var bodyIcon = FlashItem.GetDisplayIcon(weaponIcon, iconSizeVec);
			// Without a texture yet, the weapon icon takes a thumbnail of the renderer's second
			// frame buffer, and that buffer is then unregistered and pooled.
			if (weaponIcon.tex == null)
			{
				var texture = new Texture();

				TextureHelper.CreateThumbnail(IrisRenderer.Main.secondFBO.getTexture(),
					texture,
					Constants.SMALL_IMAGE_ASPECT_RATIO);

				FBOUtils.GetInstance().UnregisterIrisTexture(Constants.IrisName);
				FBOUtils.GetInstance().ReturnToPoolRenderFBO2D(Constants.IrisName);

				weaponIcon.tex = texture;
				for (int i = 0; i < weaponIcon.UVs.Count(); i++)
					weaponIcon.UVs[i] = Rect.unite;

				bodyIcon = FlashItem.GetDisplayIcon(weaponIcon, iconSizeVec);
				WeaponData.UpdateTexture = weapon.UpdateTexture;
				weapon.UpdateTexture(weaponIcon.tex);
				IrisRenderer.Main.SwitchToBuffers(true, true);
				IrisRenderer.Main.secondFBO.getTexture().updateFromPool = false;
			}

			var (uiAssetId, uiIconIndex, _) = reward.GetImageData();
			root.LoadIcon((int) uiAssetId, (int) uiIconIndex, iconSizeVec, 0, bodyIcon);
			var name = EnumHelper.GetInReflectionData((CharacterType) ModeInGarage.Instance.Skin).EnumName;
			root.SetInfo(name, ((Weapon) ModeInGarage.Instance.Weapon).GetWeaponName(), null, CharacterType.NONE == reward.Level);
			root.Visible = true;
			// Each animation call returns the progress the next one starts from, offset by 0.1.
			var progress = screen.ToLastPosition(0.25f);
			progress = screen.AnimPreLastItem(progress + 0.1f);
			screen.AnimLastItem(progress);
		}
	}
}
