/*
 * Box collider that recomputes its offset on each update from the position of a RigidBody2D on the
 * same game object. UpdateRotation only performs the lookup.
 */
namespace Game.Scripts
{
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    public class UpdatingBoxCollider2D : BoxCollider2D
    {
        public RigidBody2D RigidBody2D { set; private get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            base.OnUpdate();

            this.UpdatePosition();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePosition()
        {
            // Lookup happens on first use and repeats on each call while the reference stays null.
            if (this.RigidBody2D == null)
            {
                this.RigidBody2D = this.gameObject.GetComponent<RigidBody2D>();
            }

            Vector2 position = this.RigidBody2D.transform.position.Sizzle.XY;
            // Per axis, the offset is ceil(p) % 80 − p; e.g. x = 163.4 gives ceil 164, 164 % 80 =
            // 4, offset −159.4. C# % keeps the sign, so x = −3.5 gives −3 % 80 = −3, offset 0.5.
            this.Offset = new Vector2(((int)System.Math.Ceiling(position.x) % 80) - position.x, ((int)System.Math.Ceiling(position.y) % 80) - position.y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRotation()
        {
            if (this.RigidBody2D == null)
            {
                this.RigidBody2D = this.gameObject.GetComponent<RigidBody2D>();
            }
        }
    }
}
