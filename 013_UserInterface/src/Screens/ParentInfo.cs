/*
 * Lays out the scrollable full-screen text on every resize. It looks up the tfText field and sizes
 * the background. Next it derives the top bar's height, the text's width and the sizers'
 * dimensions, then loads three language-prefixed sheath images. Finally it positions the end
 * piece, the headband, the back button and the scrollbar. The two branches differ only in how the
 * top bar's height and the forBack compensation are computed.
 */
using System;
using Ixtarex.Engine.UI.Flash.Text;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Screens
{
	[FastAccessProvider(false)]
	public partial class ParentInfo : ScrollableFullscreenText
	{
		/// <summary>
		/// Fetched again from mcDescription on each resize. The as cast yields null if the child is
		/// missing or is not a Textfield, and the tf.X reads below then throw.
		/// </summary>
		private Textfield tf = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);

			tf = mcDescription.GetChildByName("tfText") as Textfield;

			// Picks a layout by the scale of beginning. Above 0.048, the height subtracts tf.X and
			// one width of beginning, and the compensation uses beginning.Height. Otherwise it
			// subtracts two widths of beginning and uses beginning.Width.
			if(beginning.Scale > 0.048f)
			{
				bg.SetSize( BgGame.Width, BgGame.Height );

				topBarSizer.Height = BgGame.Height - tf.X - beginning.Width - bg.HeightOffset;
				// Converts the sizer's width into unscaled units and leaves a tf.X margin on each
				// side. For example, width 600, ScaleX 1 and tf.X 20 give 600 − 40 = 560, and the
				// sizer is then set to 560 × 1.
				tf.Width = topBarSizer.Width * (1 / topBarSizer.ScaleX) - 2 * tf.X;
				tf.SetScale( TextFieldExtension.RESIZE_IF_BYPASSES_X, TextFieldExtension.ScaleMethod.DontUse, TextFieldExtension.ScaleOption.NONE_IF_BYPASSES, TextFieldExtension.ByPassesOption.IfNewExceedsOld, true, true );
				topBarSizer.Width = tf.Width * ( 1 / topBarSizer.ScaleX );
				forBackSizer.Height = topBarSizer.Height - 2 * beginning.Height; // A little bit of compensation.

				forBackSizer.Y = topBarSizer.Y;
				
				// Needs at least three entries in assetSheath.Sheaths. Entries 0, 1 and 2 feed
				// topBar, forBack and forBackEnd, each named with the current language, an
				// underscore and the entry's value.
				topBar.SetImage(GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[0].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[0].Value));
				forBack.SetImage( GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[1].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[1].Value) );
				forBackEnd.SetImage( GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[2].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[2].Value) );
				
				// The end piece sits at the bottom of forBackSizer. The headband spans from its
				// top down to that point, and the back button is centred vertically within it.
				forBackEnd.Y = forBackSizer.Height;
				headBandSizer.Y = forBackSizer.Y;
				headBandSizer.Height = forBackEnd.Y;
				backButton.Y = headBandSizer.Y + headBandSizer.Height * 0.5f;

				scrollbar.Y = headBandSizer.X;
			}
			else
			{
				bg.SetSize( BgGame.Width, BgGame.Height );

				topBarSizer.Height = bg.Height - 2 * beginning.Width - bg.HeightOffset;
				tf.Width = topBarSizer.Width * ( 1 / topBarSizer.ScaleX ) - 2 * tf.X;
				tf.SetScale( TextFieldExtension.RESIZE_IF_BYPASSES_X, TextFieldExtension.ScaleMethod.DontUse, TextFieldExtension.ScaleOption.NONE_IF_BYPASSES, TextFieldExtension.ByPassesOption.IfNewExceedsOld, true, true );
				topBarSizer.Width = tf.Width * ( 1 / topBarSizer.ScaleX );
				forBackSizer.Height = topBarSizer.Height - 2 * beginning.Width; // A little bit of compensation.

				forBackSizer.Y = topBarSizer.Y;
				
				topBar.SetImage(GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[0].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[0].Value));
				forBack.SetImage( GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[1].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[1].Value) );
				forBackEnd.SetImage( GetSheathAsset( bg.AssetSheath, assetSheath.Sheaths[2].Key, App.CurrentLanguage + "_" + assetSheath.Sheaths[2].Value) );
				
				forBackEnd.Y = forBackSizer.Height;
				headBandSizer.Y = forBackSizer.Y;
				headBandSizer.Height = forBackEnd.Y;
				backButton.Y = headBandSizer.Y + headBandSizer.Height * 0.5f;

				scrollbar.Y = headBandSizer.X;
			}

			// This runs after the branch, so the formulas above read beginning.Width as it was
			// left by the previous layout. The piece is then made square and shown.
			beginning.Width = beginning.Height;
			beginning.visible = true;
	}
	}
}
