/*
 * Resolves a native contact's two collider pointers to managed colliders and their rigid bodies
 * through Collider2D.colliderHandles. SwapComponents exchanges the two sides, putting the incoming
 * collider and body into the own-side fields.
 */
using System.Runtime.CompilerServices;
using PhysicsBox2D;
using PhysicsBox2D.Script;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class CollisionData2D
	{
		public Collider2D collider;
		public RigidBody2D rigidBody;
		public Collider2D incomingCollider;
		public RigidBody2D incomingRigidBody;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public CollisionData2D(ContactData2D data)
		{
			Collider2D.colliderHandles.TryGetValue(data.colliderA, out collider);
			Collider2D.colliderHandles.TryGetValue(data.colliderB, out incomingCollider);
			// A pointer missing from colliderHandles, or a collider without a GameObject, leaves
			// the rigid body null.
			rigidBody = collider == null || collider.GameObject == null ? null : collider.GameObject.GetComponent<RigidBody2D>();
			incomingRigidBody = incomingCollider == null || incomingCollider.GameObject == null ? null : incomingCollider.GameObject.GetComponent<RigidBody2D>();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SwapComponents()
		{
			var temp = rigidBody;
			rigidBody = incomingRigidBody;
			incomingRigidBody = temp;

			var temp2 = collider;
			collider = incomingCollider;
			incomingCollider = temp2;
		}
	}
}
