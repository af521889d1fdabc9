/*
 * Tracks a visibility flag and an opacity value for its game object, stepped once per update with
 * the main camera. At start it collects the game object's material components. On each step, a
 * frame counter decides when those materials get SetOpacity, and opacity moves by the transition
 * speed per elapsed millisecond, clamped to 0..1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Animation/Opacity Ray Cast", false)]
	public class OpacityRayCastComponent : Component, IFastAccess
	{
		public float TransitionSpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.transitionSpeed = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OpacityRayCastComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
			// OnStart resets frameCount to 0, so this call always takes setOpacity's first branch
			// and marks the object not visible.
			this.OnStart();
			this.setOpacity(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			this.frameCount = 0;
			this.maxInstanceID = base.GetInstanceID();
			this.objectVisible = true;
			this.opacity = 1f;
			// initialized stays false without a game object, its component list or a RenderManager
			// instance.
			if (!(base.gameObject == null || base.gameObject.components == null))
			{
				this.matProviders.Clear();
				using (List<Component>.Enumerator enumerator = base.gameObject.components.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MaterialComponent item = enumerator.Current as MaterialComponent;
						if (item != null)
						{
							this.matProviders.Add(item);
						}
					}
				}
				if (!(RenderManager.Instance == null))
				{
					this.initialized = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setOpacity(CameraComponent cam)
		{
			// An inactive camera, no initialization, a changed instance id or a zero counter marks
			// the object not visible, records the id and counts the frame. A null camera skips the
			// camera check.
			if ((cam != null && !cam.Active) || !this.initialized || this.maxInstanceID != base.GetInstanceID() || this.frameCount == 0)
			{
				this.objectVisible = false;
				this.maxInstanceID = base.GetInstanceID();
				this.frameCount++;
			}
			else
			{
				if (this.frameCount >= OpacityRayCastComponent.instanceCount)
				{
					this.frameCount = 0;
					for (int i = 0; i < this.matProviders.Count; i++)
					{
						this.matProviders[i].SetOpacity(!this.objectVisible);
					}
				}
				this.objectVisible = true;
				this.maxInstanceID = Math.Max(base.GetInstanceID(), this.maxInstanceID);
				this.frameCount++;
				// E.g. opacity 0.9, deltaMS 16 and speed 0.01 give 1.06, clamped to 1; a negative
				// speed fades toward 0.
				this.opacity += (float)Delta.deltaMS * this.transitionSpeed;
				if (this.opacity > 1f)
				{
					this.opacity = 1f;
				}
				if (this.opacity < 0f)
				{
					this.opacity = 0f;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			this.setOpacity(this.GetMainCameraComponent());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (token == 0)
			{
				this.TransitionSpeed = (float)value;
			}
		}

		private float transitionSpeed;

		private float opacity;

		private List<IMaterialProvider> matProviders = new List<IMaterialProvider>();

		private static int instanceCount;

		private int maxInstanceID;

		private int frameCount;

		private bool initialized;

		private bool objectVisible;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{
				new FastTokenKey("TransitionSpeed", "System.Single"),
				0
			}
		};
	}
}
