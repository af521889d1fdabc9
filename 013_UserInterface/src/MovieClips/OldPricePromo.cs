/*
 * A UITextField whose Label setter writes the value to the inner tf as HTML text. It also holds a
 * public promoLine movie clip.
 */
using Game;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine.UI.Flash.Display;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Collections;
using Ixtarex.Engine.Input;
using Game.Utils;

namespace UserInterface.MovieClips
{
    public class OldPricePromo : Components.UITextField
    {
		public Ixtarex.Engine.UI.Flash.Display.MovieClip promoLine;
		
		public override string Label
		{
			set
			{
				this.tf.htmlText = value;
			}
		}
	}
}
