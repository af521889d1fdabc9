using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;


namespace Game.Components
{
	/// <summary>
	/// Anim speed material parameter fixer:
	/// Time and AnimationTime material parameters behave differently. We fix the later based on the real time speed.
	/// </summary>
	[KeepInHeadlessMode(false)]
	[Ixtarex.Engine.ComponentAttribute("Components/AnimSpeedMaterialParameterFixer", true)]
	public partial class AnimSpeedMaterialParameterFixer : global::Ixtarex.Engine.Component, global::Ixtarex.Aspects.IFastAccess
	{
		private ComponentGroup materials;

		private List<MaterialComponent> materialsWithAnimSpeed;

		public override void OnStart()
		{
			this.materialsWithAnimSpeed = new List<MaterialComponent>();

			this.materials = new ComponentGroup(this.GameObject, false, typeof(MaterialComponent));
			this.materials.OnComponentAdded += this.OnMaterialComponentAdded;
			this.materials.OnComponentRemoved += this.OnMaterialComponentRemoved;
			this.materials.OnInit();
		}

		public override void OnStop()
		{
			this.materials.OnComponentAdded -= this.OnMaterialComponentAdded;
			this.materials.OnComponentRemoved -= this.OnMaterialComponentRemoved;
		}

		private void OnMaterialComponentAdded(Component component, ComponentGroup group)
		{
			var material = (MaterialComponent)component;

			if (material.ShaderProgram.UniformInfos.Any(uniformInfo => uniformInfo.Space == MaterialUniformSpace.AnimationTime))
			{
				this.AddAnimationMaterial(material);
			}
		}

		private void OnMaterialComponentRemoved(Component component, ComponentGroup group)
		{
			var material = (MaterialComponent)component;
			this.RemoveAnimationMaterial(material);
		}

		public override void OnBeforeRender(RenderInfo renderInfo)
		{
#if IS_DEV_BUILD || IS_DEBUG
			var materialsWithAnimSpeedToRemove = this.materialsWithAnimSpeed.Where(material => material.ShaderProgram.UniformInfos.All(uniformInfo => uniformInfo.Space != MaterialUniformSpace.AnimationTime));
			foreach (var material in materialsWithAnimSpeedToRemove)
			{
				this.RemoveAnimationMaterial(material);
			}
#endif

			foreach (var material in this.materialsWithAnimSpeed)
			{
				material.AnimationSpeed = 1 / this.TimeManager.MasterTimer.DeltaTime;
			}
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				default: base.SetFastValue(token, level, value); break;
			}
		}
	}
}
