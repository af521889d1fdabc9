/*
 * Shows a card's name, amount and price, and switches the amount and price each between a plain
 * layout and a promo layout. SetPrice and SetAmount take the regular text plus an optional promo
 * string. A null or empty promo detaches the promo line and old-value field and shows the regular
 * text. A non-empty promo shows the promo as the current value and the regular text as the old
 * value.
 */
namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;

	using UserInterface.Components;

	public class IAPCard : MovieClip
	{
		[FastAccess]
		public MovieClip PromoLineAmount;

		[FastAccess]
		public MovieClip PromoLinePrice;

		[FastAccess]
		public btnIAP btnBuy;

		[FastAccess]
		public Textfield textName;
		[FastAccess]
		public Textfield textAmount;

		[FastAccess]
		public Textfield textAmountOld;

		[FastAccess]
		public Textfield textPriceOld;

		public IAPCard()
			: base()
		{
		}

		void IAPCard_AddedToStage(object sender, EventArgs e)
		{
			RemoveFromParent(); // it will be added into the stock
		}

		void IAPBuy_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		public void SetName(string text)
		{
			textName.Text = text;
		}

		public void SetPrice(string text, string promo = null)
		{
			// Null and empty promo are treated alike; both give the plain layout.
			if (string.IsNullOrEmpty(promo))
			{
				AddChild(btnBuy);
				btnBuy.Label = text;
				RemoveChild(textPriceOld);
				RemoveChild(PromoLinePrice);
				// Cleared as well as detached, so no stale old price stays on the removed field.
				textPriceOld.Text = null;
			}
			else
			{
				// Example: SetPrice("4.99", "2.99") labels the button 2.99 and puts 4.99 in the
				// old-price field beside the promo line.
				btnBuy.Label = promo;
				textPriceOld.Text = text;
				AddChild(btnBuy);
				AddChild(PromoLinePrice);

				AddChild(textPriceOld);
			}
		}

		public void SetAmount(string text, string promo = null)
		{
			if (string.IsNullOrEmpty(promo))
			{
				RemoveChild(PromoLineAmount);

				RemoveChild(textAmountOld);
				textAmountOld.Text = null;
				textAmount.Text = text;
			}
			else
			{
				textAmountOld.Text = text;

				textAmount.Text = promo;
				// The promo line is sized from textAmount's text width after the promo text is
				// set, so this order of assignments matters.
				PromoLineAmount.Width = textAmount.TextWidth;
				PromoLineAmount.X = textAmount.X;

				AddChild(PromoLineAmount);
				AddChild(textAmountOld);
				// Subtract blending is set on every promo call; the plain branch never resets it.
				textAmountOld.BlendMode = BlendMode.Subtract;
			}
		}
	}
}
