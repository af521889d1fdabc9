/*
 * Full-screen mist post-process drawn in one pass from colour and depth. The material and a Perlin
 * texture load on create, or again lazily after DisposeMaterial, and the texture is bound again
 * whenever the material's data changes. Each camera keeps its own forward-time counter, advanced
 * from the frame's render delta and forwardSpeed before every draw. In the editor the plane normal
 * is drawn as a debug line.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	[ComponentAttribute("Graphics/Post Process/Mist")]
	[Scriptable]
	public class Mist : Component, IPostProcess, IDisposable
	{
		/// <summary>
		/// Per-camera state: ForwardTime is the accumulated forward offset and wraps at 10000.
		/// </summary>
		private class MistCameraInfo
		{
			public float ForwardTime;
		}

		private float ambientSpeed;

		private float ambientPanSpeed;
		private float forwardSpeed;

		private float moveSpeed;

		private float intensity;

		private Vector2 panSpeed;

		private Vector2 rotationSpeed;

		private Color color;

		private Dictionary<CameraComponent, MistCameraInfo> cameraInfo;

		private Texture perlinTexture;

		private Material mistMaterial;

		/// <summary>
		/// Always requests the target depth, since PostProcess passes source.DepthTexture along
		/// with the colour.
		/// </summary>
		bool IPostProcess.ForceUseTargetDepth
		{
			get
			{
				return true;
			}
		}

		public Mist()
		{
			cameraInfo = new Dictionary<CameraComponent, MistCameraInfo>();
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			UpdateMaterial();
		}

		private void UpdateMaterial()
		{
			if (mistMaterial != null)
			{
				// Detaching from the previous material first keeps the handler from being attached
				// twice.
				mistMaterial.DataChanged -= material_DataChanged;
			}
			mistMaterial = Resource.CreateMaterial("data/shaders/FXMist.json");
			mistMaterial.DataChanged += material_DataChanged;
			perlinTexture = Resource.Create<Texture>("data/shaders/PerlinM3.png", ResourceCreationFlags.None);
			// Binds the texture right away instead of waiting for a DataChanged event.
			material_DataChanged();
		}

		private void material_DataChanged()
		{
			mistMaterial.Set("_PerlinTexture", perlinTexture);
		}

		public override void OnEditorUpdate()
		{
			// The line's length is Scale.Z but never below 1: a Scale.Z of 0.5 draws 1 unit and 3
			// draws 3.
			DrawDebug.DrawLine(base.GameObject.Transform.Position, base.GameObject.Transform.Position + GetPlaneNormal() * Mathf.Max(base.GameObject.Transform.Scale.Z, 1f), Color.White);
		}

		/// <summary>
		/// The mist plane faces along the object's forward axis.
		/// </summary>
		private Vector3 GetPlaneNormal()
		{
			return base.GameObject.Transform.Forward;
		}

		/// <summary>
		/// The pass index is ignored because there is only one pass.
		/// </summary>
		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			UpdateMist(renderInfo);
			RenderTempTargets.InitRenderParams(target, source.ColorTexture, source.DepthTexture);
			target.BlitTexture(source.ColorTexture, mistMaterial);
		}

		public string RenderLayer
		{
			get	{ return LayerHelpers.LayerPostFX;	}
		}

		public float AmbientSpeed { set => ambientSpeed = value; }

		public float AmbientPanSpeed { set => ambientPanSpeed = value; }

		public float ForwardSpeed { set => forwardSpeed = value; }

		public float MoveSpeed { set => moveSpeed = value; }

		public Vector2 PanSpeed { set => panSpeed = value; }

		public Vector2 RotationSpeed { set => rotationSpeed = value; }

		public Color Color { set => color = value; }

		public float Intensity { set => intensity = value; }

		private void UpdateMist(RenderInfo renderInfo)
		{
			if (mistMaterial == null)
			{
				UpdateMaterial();
			}
			// A camera's first frame only registers it with ForwardTime 0; later frames add
			// RenderDeltaTime * forwardSpeed. C#'s % keeps the sign, so 9999.5 + 1 wraps to 0.5,
			// and negative speeds run down toward -10000.
			if (cameraInfo.TryGetValue(renderInfo.Camera, out var value))
			{
				value.ForwardTime += renderInfo.RenderDeltaTime * forwardSpeed;
				value.ForwardTime %= 10000f;
			}
			else
			{
				cameraInfo.Add(renderInfo.Camera, new MistCameraInfo());
			}
		}

		public virtual bool PostProcessEnabled
		{
			get
			{
				// An intensity approximately equal to zero disables the pass.
				return !Mathf.Approximately(intensity, 0f);
			}
		}

		public virtual int PostProcessPassCount
		{
			get
			{
				return 1;
			}
		}

		public virtual void DisposeMaterial()
		{
			if (mistMaterial != null)
			{
				mistMaterial.Dispose();
			}
			mistMaterial = null;
		}

		public virtual void Dispose()
		{
			DisposeMaterial();
		}
	}
}
