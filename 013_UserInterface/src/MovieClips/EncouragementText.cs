/*
 * Base control for encouragement text popups. It holds a label field whose text is chosen by label
 * id, and it can take itself off its parent.
 */
using Game.VFX;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Game.Characters;
using Game.DataTables;
using Game.Rewards;
using UserInterface.Buttons;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
	public partial class EncouragementText : global::Ixtarex.Engine.UI.Controls.Control
	{

		public const float kOffsetY = -130f;

		public UITextField textLabel;
		
		
		public EncouragementText()
		{
	
		}

		private void RemoveThis(MovieClip movie)
		{
			// Parent must still be set here, and the label is refreshed only after the control has
			// been detached.
			this.Parent.RemoveChild(this);
			textLabel.RefreshText();
		}

		public void SetLabelID(string id)
		{
			textLabel.LabelID = id;
		}
	}
}
