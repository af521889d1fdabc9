using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Components
{
	/// <summary>
	/// Works in a similar way to <see cref="PositionCameraShake"/>, but this one shakes the whole screen.
	/// </summary>
	/// <remarks>
	/// We can't reuse the existing camera shake, because we need to base its position on the viewport instead of on the location of an <see cref="Anchor"/>.
	/// </remarks>
	public class FullscreenCameraShake : Component, ICameraShake, IFastAccess
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		CameraShake mCameraShake;		
		public CameraShake ChameraShake { set => mCameraShake = value; }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		List<GameObject> mShakeExceptions = null;		
		public List<GameObject> ShakeExceptions { set => mShakeExceptions = value; }

		readonly Queue<GameObject> parents = new Queue<GameObject>();
		bool isShaking = false;

		public override void OnStop()
		{
			StopShake();
		}
		
		/// <summary>
		/// Restarting while a shake runs stops it first, so the exceptions are reparented back
		/// before being detached again.
		/// </summary>
		public void StartShake(string clipName, float timeScale = 1)
		{
			if (isShaking) StopShake();
			isShaking = true;
			// Exceptions are moved to the root node before the shake starts, so the shake never
			// moves them.
			UnparentShakeExceptionsFromShake();
			mCameraShake.StartShake(clipName, timeScale);	
		}
		
		public void StopShake()
		{
			if(!isShaking) return;
			mCameraShake.StopShake();
			RevertShakeExceptionsParenting();
			isShaking = false;
		}

		void UnparentShakeExceptionsFromShake()
		{
			if (mShakeExceptions == null) return;
			foreach (var gameObject in mShakeExceptions)
			{
				var parent = gameObject.Parent;
				parents.Enqueue(parent);
				if(parent == null) continue;
				// Each object's old parent is queued in list order, so the revert can pair them up
				// again by dequeuing.
				gameObject.Parent = GameEngine.Instance.RootNode;
			}
		}

		void RevertShakeExceptionsParenting()
		{
			// Parents are restored only if the counts match; objects that had no parent are left
			// as they are.
			if (mShakeExceptions == null || parents.Count != mShakeExceptions.Count) { parents.Clear(); return; }
			foreach (var gameObject in mShakeExceptions)
			{
				var parent = parents.Dequeue();
				if(parent == null) continue;
				gameObject.Parent = parent;
			}
		}
	}
}
