using Ixtarex.Engine;

namespace Game.Scripts.Spawning.SpecialSpawnerSubComponents
{
	/// <summary>
	/// Controls the VFX of a SpecialSpawner instance.
	/// </summary>
	public class VfxController
	{
		private GameObject destroyVfxPoint;
		private string destroyVfxTemplateName;

		/// <summary>
		/// Gets or sets the destroyVfxPoint None Instance used for creating a VFX.
		/// </summary>
		public GameObject DestroyVfxPoint
		{
			set { destroyVfxPoint = value; }
		}

		/// <summary>
		/// Gets or sets the name of the VFX used when destroying this SpecialSpawner instance.
		/// </summary>
		public string DestroyVfxTemplateName
		{
			set { destroyVfxTemplateName = value; }
		}
		
		/// <summary>
		/// Creates the VFX used when destroying the SpecialSpawner instance.
		/// </summary>
		public async void CreateDestroyVfx()
		{
			// The VFX is created in the point's world under the point's parent, so it sits beside
			// the point and not beneath it.
			// The world gives no object when the template file can't be read.
			var vfx = await destroyVfxPoint.World.CreateAsync(destroyVfxTemplateName);
			if (vfx != null)
				vfx.Parent = destroyVfxPoint.Parent;
		}
	}
}
