/*
 * Holds the two collider shapes involved in one collision: this side's shape and the other side's.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public struct CollisionResult
	{
		public ColliderShapeCollision Shape;

		public ColliderShapeCollision OtherShape;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static CollisionResult()
		{
		}
	}
}
