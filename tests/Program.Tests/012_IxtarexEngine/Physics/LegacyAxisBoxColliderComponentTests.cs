using System.Reflection;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// An axis-box collider takes its collision layer by fast access, as every legacy collider does.
	/// </summary>
	public class LegacyAxisBoxColliderComponentTests
	{
		public LegacyAxisBoxColliderComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void TokenZeroSetsTheCollisionLayer()
		{
			var collider = new GameObject("crate").AddComponent<LegacyAxisBoxColliderComponent>();

			((IFastAccess)collider).SetFastValue(0, 0, CollisionLayer.COLLECTABLE);

			var layer = typeof(LegacyColliderComponent).GetField("collisionLayer", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.Equal(CollisionLayer.COLLECTABLE, layer.GetValue(collider));
		}
	}
}
