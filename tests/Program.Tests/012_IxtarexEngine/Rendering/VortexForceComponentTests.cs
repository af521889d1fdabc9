using Ixtarex.Aspects;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A vortex force (VortexForceComponent) hands its settings to its native vortex, which the
	/// native stand-in keeps.
	/// </summary>
	public class VortexForceComponentTests
	{
		public VortexForceComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void APropertySetThroughFastAccessReachesTheNativeVortex()
		{
			var vortex = new GameObject("whirl").AddComponent<VortexForceComponent>();

			((IFastAccess)vortex).SetFastValue(FastTokenKey.Compute("OrbitalSpeed", 0).token, 0, 3f);

			Assert.Equal(3f, vortex.OrbitalSpeed);
		}
	}
}
