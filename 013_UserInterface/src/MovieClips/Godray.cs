/*
 * Godray_AddedToStage awaits a mesh from Raycaster for the control's scene and attaches it to the
 * game object through a newly added MeshFilter.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
	public class Godray : Ixtarex.Engine.UI.Controls.Control
	{
		public Godray()
		{

		}

		private async void Godray_AddedToStage(object sender, EventArgs e)
		{
			var mesh = await Raycaster.GetMesh(Raycaster.EPitch.UpL45, false, gameObject.GetScene());
			var meshPro = gameObject.AddComponent<MeshFilter>();
			meshPro.mesh = mesh;
		}
	} 
}
