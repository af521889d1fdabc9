/*
 * Declares four empty subclasses of BgPanel, so large, medium, small and offers backgrounds get
 * distinct types with unchanged behavior.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Game.Levels;

using UserInterface.Components;

namespace UserInterface.MovieClips
{
	public class BgPanelLarge : BgPanel
	{
	}

	public class BgPanelMedium : BgPanel
	{
	}

	public class BgPanelSmall : BgPanel
	{
	}

	public class BgOffersPanel : BgPanel
	{
	}
}
