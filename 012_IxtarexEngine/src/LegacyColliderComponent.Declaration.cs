using System.Runtime;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using glitch.ps3;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The class is abstract, so only derived types can be instantiated.
	/// </summary>
	public abstract partial class LegacyColliderComponent : Component, ICollisionHandler, ICollider, IFastAccess
	{
	}
}
