/*
 * Turns the owning game object every update, in the editor and at runtime, so that it faces the
 * target's world position. Nothing happens while the component is inactive or has no target. The
 * target is set through a write-only property that calls AddRef on the new object.
 */
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component( "Graphics/Target Controller", false )]
	public partial class TargetControllerComponent : Component
	{
		#region Private fields

		private GameObject target;

		#endregion Private fields

		#region Public methods

		public override void OnEditorUpdate()
		{
			Update();
		}

		public override void OnUpdate()
		{
			Update();
		}

		public void Update()
		{
			if ( !Active )
				return;

			if ( target == null )
			{
				return;
			}

			LookAt( target.WorldPosition );
		}

		#endregion Public methods

		#region Private methods

		private void LookAt( Vector3 point )
		{
			Vector3 dir = point - GameObject.WorldPosition;

			// A direction in the XY plane picks a fixed orientation. X is checked first, so dir
			// (1,5,0) gives XToY and (-1,5,0) gives XToYm. Only (0,y>0,0) keeps the current
			// orientation. Negative Y or a zero vector gives YToYm.
			if ( dir.Z == 0.0f )
			{
				if ( dir.X > 0.0f )
				{
					GameObject.Orientation = Orientation.XToY;
				}
				else if ( dir.X < 0.0f )
				{
					GameObject.Orientation = Orientation.XToYm;
				}
				else if ( dir.Y > 0.0f )
				{
					// keep this orientation
				}
				else
				{
					GameObject.Orientation = Orientation.YToYm;
				}
			}
			else
			{
				// The axis (-Y, X, 0) is the cross product of +Z with dir, and acos(Z/|dir|) is
				// the angle between them, so the rotation turns +Z onto dir. For example, dir
				// (0,1,1) gives axis (-1,0,0) and an angle of π/4.
				RotationAxis axis = new RotationAxis(
					new Vector3( -dir.Y, dir.X, 0.0f ),
					System.Math.Acos( dir.Z / dir.Length ) );
				GameObject.Orientation = axis.Matrix;
			}
		}

		#endregion Private methods

		#region Config

		public GameObject Target
		{
			set
			{
				this.target = value;
				// A null value clears the target and skips AddRef.
				this.target?.AddRef();
			}
		}

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		();

		#endregion Config
	}
}
#pragma warning restore
