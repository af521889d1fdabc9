/*
 * Declares WakeUp as an extension method on RigidBody2D.
 */
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.Utils
{
	public static class PhysicsUtils
	{
		public static void WakeUp(this RigidBody2D rigidBody2D) { }
	}
}
