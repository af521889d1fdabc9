/*
 * This flyer is registered as a component under Scripts/Flyer, with a scaled trail object, a
 * flying flag and the shares of flight time over which the trail's scale ramps up and scales out.
 */
namespace Game.CharacterSkills.Flyer
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Util;
	
	[Component("Scripts/Flyer/ScaledRotateTowardsTargetFlyer", false)]
	public partial class ScaledRotateTowardsTargetFlyer : FlyerLogic, IFastAccess
	{
		public GameObject ScaledTrail {get; set;}
		
		private float trailMaxScale;
		public float ScaleRampTimePercentage {get; set;}
		public float ScaleOutTimePercentage {get; set;}
		private bool isFlying;
		
		protected override void OnInit()
		{
		}
		
		public override void OnUpdate()
		{
		}
		
		private void StartFlying()
		{
		}
		
		protected override void OnReset()
		{
		}
	}
}
