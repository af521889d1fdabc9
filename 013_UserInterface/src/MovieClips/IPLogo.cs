/*
 * Declares a Control with FastAccess hitzone and render clips and a ShowLogo method that takes an
 * id string; the constructor takes no arguments.
 */
namespace UserInterface.MovieClips
{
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

	public class IPLogo : Control
	{
		[FastAccess]
		public MovieClip hitzone;

		[FastAccess]
		public MovieClip render;

		public void ShowLogo(string IpId)
		{
		}

		public IPLogo()
		{
		}	
	}
}
