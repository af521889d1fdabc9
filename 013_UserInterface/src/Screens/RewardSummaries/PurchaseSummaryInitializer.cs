/*
 * Prepares the purchase summary screen before it is shown. It sizes and shifts the background box
 * by the largest bundle quantity and sets the title. It then hides the screen, shows the bundle
 * clip on frame 1 and wires the OK button. Screen must be set before InitScreen.
 */
using System;
using System.Linq;
using Game.Components;
using Game.Rewards;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.MovieClips;

namespace UserInterface.Screens.RewardSummaries
{
	public class PurchaseSummaryInitializer
	{
		readonly Data data;

		public PurchaseSummary Screen
		{
			set => screen = value;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		PurchaseSummary screen;

		public PurchaseSummaryInitializer(Data data) => this.data = data;

		public void InitScreen()
		{
			const int highestBoxScale = 1;
			const int mediumBoxScale = highestBoxScale - 1;
			const int smallestBoxScale = mediumBoxScale - 1;
			const int boxShiftYWithTitle = 30;
			const int boxShiftYWithoutTitle = 85;
			var bundleItems = data.BundleItems;
			// A largest quantity over 100 gives scale 1, 11 to 100 gives 0, and anything lower
			// gives -1.
			var scale = bundleItems.Max(x => x.Quantity) is > 100 ? highestBoxScale :
				bundleItems.Max(x => x.Quantity) is > 10 and <= 100 ? mediumBoxScale : smallestBoxScale;
			screen.bg.SetTitle("");
			// At scale 1 the box moves by 30 with a title or by 85 without one. At scale 0 both
			// products are zero, so only scale 1 shifts it.
			screen.bg.y += scale switch
			{
				highestBoxScale => !String.IsNullOrWhiteSpace(data.TitleHtmlText) ? boxShiftYWithTitle * scale : boxShiftYWithoutTitle * scale,
				mediumBoxScale => !String.IsNullOrWhiteSpace(data.TitleHtmlText) ? boxShiftYWithTitle * scale : boxShiftYWithoutTitle * scale,
				_ => 0
			};
			var y = scale switch
			{
				highestBoxScale => 66,
				mediumBoxScale => 62,
				_ => 0
			};
			screen.bg.SetSize(bundleItems.Count, y);
			screen.bg.Scale(scale, scale);

			InitTitle();
			InitBg();
			InitBundleItems();
			InitBtnOk();
		}

		void InitTitle()
		{
			screen.textTitle.HtmlText = data.TitleHtmlText;
			screen.textTitle.Visible = screen.textShadow.Visible = !String.IsNullOrWhiteSpace(data.TitleHtmlText);
		}

		void InitBg()
		{
			screen.AddRegularListeners();
			screen.MouseEnabled = false;
			screen.visible = false;
			screen.alpha = 0;
		}

		void InitBtnOk()
		{
			RewardSoundManager.Instance.Flush();
			// Each call adds another tap handler, and a tap plays the collect sound and ends the
			// screen animation.
			screen.btnOk.TouchTap += (o, _2) =>
			{
				AudioManager.Instance.OnEvent("GAMEPLAY_LEVEL_UP_COLLECT");
				screen.AnimationEnd();
			};
		}

		void InitBundleItems()
		{
			screen.bundleItems.visible = true;
			screen.bundleItems.GotoAndStop(1);
		}
	}
}
