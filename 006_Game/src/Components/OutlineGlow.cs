/*
 * Draws a glow outline around a game object as a render-layer pass and post-process. OnCreate
 * chooses the path from Rendering.RenderingMode. Outside Forward mode, it builds Gaussian kernels
 * and the blur and mix materials. BeginPass turns on the outline techniques of the mix material,
 * and PostProcess pass 0 blurs the source at half resolution and adds the result onto the target.
 * In Forward mode, OnCreate takes the object and its shadow out of this render layer. BeginPass
 * and EndPass toggle outline techniques on the object's own materials, and pass 1 restores the
 * saved layer strings. ShowOutline and HideOutline keep at most one OutlineGlow on a target.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using JetBrains.Annotations;
using static Game.Components.OutlineGlow;

namespace Game.Components
{
	[UsedImplicitly]
	[Component("Components/OutlineGlow")]
	public class OutlineGlow : RenderLayerPassComponent, IPostProcess, System.IDisposable
	{
		/// <summary>
		/// Recreated on every pass 0 and released by Dispose. blurTemp is the half-width
		/// intermediate, and blurred is the half-size result fed to the mix material.
		/// </summary>
		RenderTarget blurred, blurTemp;
		Material mixMaterial, blurHMaterial, blurVMaterial;

		const string outlineWidthParameterName = "OutlineWidth";
		const string outlineColorParameterName = "OutlineColor";

		const string filterKernelParameterName = "filterKernel";
		const string gaussianBlurMaterialFileName = "PostProcess/GaussianBlur.bdae";

		const string blurHorizontalTechniqueName = "BlurHorizontal";
		const string blurVerticalTechniqueName = "BlurVertical";
		const string addTechniqueName = "Add";
		const string outlineModifierName = "Outline";
		const int blurResolutionDivider = 2;
		float[] blurHFilter, blurVFilter;
		/// <summary>
		/// The kernels are built only in OnCreate, so a sigma set after creation does not change
		/// the blur.
		/// </summary>
		float sigmaHorizontal = 0.55f, sigmaVertical = 0.55f;

		/// <summary>
		/// Odd, as ComputeGaussianFilter1D requires: a radius of 7 taps on each side of the centre.
		/// </summary>
		const int filterKernelSize = 15;

		float outlineWidth;
		float blurAmount;
		Color glowColor;

		/// <summary>
		/// Filled in both modes. Only the Forward path toggles outline techniques on these
		/// materials.
		/// </summary>
		List<Material> characterMaterials;

		GameObject shadow;
		/// <summary>
		/// Saved in OnCreate for Forward mode and written back in PostProcess pass 1.
		/// </summary>
		string shadowRenderLayersBak;
		string renderLayersBak;

		/// <summary>
		/// Needed to apply an Outline to each character (using the Outline GameObject). We need the zbuffer to have the disired outcome.
		/// Setting this to "true" means that the camera controlling the RenderTarget needs to output the ZBuffer for all the objects that render to the RenderTarget
		/// </summary>
		public bool ForceUseTargetDepth => true;

		public string MixMaterialFile { get; set; }
		public float OutlineWidth { set => outlineWidth = value; }

		/// <summary>
		/// The glow colour is scaled by 1 - blurAmount, so 0 keeps the full colour and 1 gives
		/// black.
		/// </summary>
		[Range(0.0f, 1.0f)]
		public float BlurAmount { set => blurAmount = value; }

		public float BlurSigmaHorizontal { set => sigmaHorizontal = value; }
		public float BlurSigmaVertical { set => sigmaVertical = value; }

		bool IPostProcess.PostProcessEnabled => Enabled;

		/// <summary>
		/// Forward mode needs a second pass to put the render layers back. The other path finishes
		/// in pass 0.
		/// </summary>
		int IPostProcess.PostProcessPassCount => Rendering.RenderingMode != RenderPath.Forward ? 1 : 2;

		string IPostProcess.RenderLayer => renderLayer;

		/// <summary>
		/// int.Parse throws when renderLayer is not an integer string.
		/// </summary>
		int RenderLayerInt => int.Parse(renderLayer);

		/// <summary>
		/// Existing OutlineGlow components are removed first, so new colour or width values only
		/// take effect through a fresh component.
		/// </summary>
		public static void ShowOutline(GameObject target, Color glowColor, float outlineWidth, float blurAmount)
		{
			target.RemoveComponents<OutlineGlow>(true);
			target.AddComponent(new OutlineGlow(glowColor, outlineWidth, blurAmount));
		}

		public static void HideOutline(GameObject target)
		{
			target.RemoveComponents<OutlineGlow>(true);
		}

		public OutlineGlow(Color glowColor, float outlineWidth, float blurAmount)
		{
			this.outlineWidth = outlineWidth;
			this.blurAmount = blurAmount;
			this.glowColor = glowColor;
		}

		/// <summary>
		/// The mode is checked once here, and BeginPass, EndPass and PostProcess check it again to
		/// use what this branch set up. Each of them relies on the mode being the same as the one
		/// seen here.
		/// </summary>
		protected override void OnCreate()
		{
			if (Rendering.RenderingMode != RenderPath.Forward)
			{
				OutlineGlowDebugUI.AddInstance(this);

				// Get the materials that are used on the glowed-object.
				characterMaterials = GameObject.GetComponentsInChildren<IMaterialProvider>(true).SelectMany(provider => provider.Materials).Where(m => m != null).ToList();

				UpdateBlurFilters();

				var blurMaterialInfo = Material.FromFile(galuksSystem.Resources.Manager.GetAsset<string>("PostProcess/GaussianBlur.bdae"));

				// With no MixMaterialFile, the mix material is another instance of the blur
				// material. In both cases it is switched to the Add technique below.
				if (string.IsNullOrEmpty(MixMaterialFile))
				{
					mixMaterial = new Material(new[] { blurMaterialInfo.GalukResource }, true, false);
				}
				else
				{
					mixMaterial = new Material(new[] { Material.FromFile(galuksSystem.Resources.Manager.GetAsset<string>(MixMaterialFile)).GalukResource }, true, false);
				}

				// The horizontal and vertical blurs use separate material instances, so each keeps
				// its own technique and kernel.
				blurHMaterial = new Material(new[] { blurMaterialInfo.GalukResource }, true, false);
				blurVMaterial = new Material(new[] { blurMaterialInfo.GalukResource }, true, false);

				mixMaterial.CurrentTechnique = addTechniqueName;
			}
			else
			{
				{
					// shadow must be found here, because its RenderLayers is read at once and
					// restored in pass 1.
					shadow = GameObject.Find("Shadow");

					characterMaterials = GameObject.GetComponentsInChildren<IMaterialProvider>(true).SelectMany(provider => provider.Materials).Where(m => m != null).ToList();

					renderLayersBak = GameObject.RenderLayers;
					// Removes the text of renderLayer from the object's layer string, so the
					// object is not drawn in this layer until pass 1 puts the saved string back.
					GameObject.RenderLayers = GameObject.RenderLayers.Replace(renderLayer, "");

					shadowRenderLayersBak = shadow.RenderLayers;
					shadow.RenderLayers = shadow.RenderLayers.Replace(renderLayer, "");
				}

			}
		}

		protected override void BeginPass()
		{
			if (Rendering.RenderingMode != RenderPath.Forward)
			{
				// Outside Forward mode, only the mix material gets the outline width and colour.
				// The character materials are left untouched.
				EnableOutline(mixMaterial);
			}
			else
			{
				foreach (var material in characterMaterials)
				{
					EnableOutline(material);
				}
			}
		}

		protected override void EndPass()
		{
			if (Rendering.RenderingMode != RenderPath.Forward)
			{
				DisableOutline(mixMaterial);
			}
			else
			{
				foreach (var material in characterMaterials)
				{
					DisableOutline(material);
				}
			}
		}

		/// <summary>
		/// Used between BeginPass and EndPass. It enables the outline techniques and then sets the
		/// width and colour parameters on the same material.
		/// </summary>
		void EnableOutline(Material material)
		{
			SetOutlineEnabled(material, true);

			var color = Colors.TransparentBlack;
			// R, G and B become the glow colour's times 1 - blurAmount, with alpha 0. For example,
			// a white glow with blurAmount 0.25 gives 0.75 grey.
			color.R = glowColor.R * (1.0f - blurAmount);
			color.G = glowColor.G * (1.0f - blurAmount);
			color.B = glowColor.B * (1.0f - blurAmount);

            material.Set(outlineWidthParameterName, outlineWidth);
			material.Set(outlineColorParameterName, color);
		}

		void DisableOutline(Material material)
		{
			SetOutlineEnabled(material, false);
		}

		/// <summary>
		/// Only techniques whose ModifierFlags include Outline are switched. Other techniques keep
		/// their state.
		/// </summary>
		void SetOutlineEnabled(Material material, bool enabled)
		{
			foreach (var technique in material.Techniques)
			{
				if (technique.ModifierFlags.Has(outlineModifierName))
				{
					technique.Enabled = enabled;
				}
			}
		}

		/// <summary>
		/// Null-conditional, so this can be called before any target exists.
		/// </summary>
		void DisposeRenderTargets()
		{
			blurred?.Dispose();
			blurTemp?.Dispose();
		}

		void DisposeMaterials()
		{
			mixMaterial?.Dispose();
			blurHMaterial?.Dispose();
			blurVMaterial?.Dispose();
		}

		public void Dispose()
		{
			DisposeRenderTargets();
			DisposeMaterials();
		}

		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			switch (pass)
			{
				case 0:
				{
					// Releases the targets from the previous call before new ones are made below.
					// In Forward mode, pass 0 does nothing else.
					DisposeRenderTargets();

					if (Rendering.RenderingMode != RenderPath.Forward)
					{
						//Blur Horizontal
						{
							// The material's current kernel is kept and restored after the blit,
							// so the horizontal kernel is set only for this draw.
							var filterTemp = blurHMaterial.Parameters[filterKernelParameterName].Value;
							blurHMaterial.Parameters[filterKernelParameterName].Value = blurHFilter;

							blurHMaterial.CurrentTechnique = blurHorizontalTechniqueName;

							// Half width, full height. For example, a 1280x720 source gives
							// 640x720 here and 640x360 for blurred.
							blurTemp = new RenderTarget(source.Width / 2, source.Height, source.Format, mixMaterial.UseHDR);
							Graphics.Blit(source, blurTemp, blurHMaterial);

							blurHMaterial.Parameters[filterKernelParameterName].Value = filterTemp;
						}

						//Blur Vertical
						{
							var filterTemp = blurVMaterial.Parameters[filterKernelParameterName].Value;
							blurVMaterial.Parameters[filterKernelParameterName].Value = blurVFilter;

							blurVMaterial.CurrentTechnique = blurVerticalTechniqueName;

							blurred = new RenderTarget(source.Width / 2, source.Height / 2, source.Format, mixMaterial.UseHDR);
							Graphics.Blit(blurTemp, blurred, blurVMaterial);

							blurVMaterial.Parameters[filterKernelParameterName].Value = filterTemp;
						}

						// The mix material reads the blurred image as BlurTexture and adds it over
						// the unblurred source into the target.
						mixMaterial.Set("BlurTexture", blurred);
						Graphics.Blit(source, target, mixMaterial);
					}

					break;
				}
				case 1:
				{
					// Send the object back to its proper render layer
					Graphics.Blit(source, target);

					GameObject.RenderLayers = renderLayersBak;
					shadow.RenderLayers = shadowRenderLayersBak;

					break;
				}
			}
		}

		/// <summary>
		/// Fills outFilter with a normalized Gaussian: exp(-i*i/(2*sigma*sigma)) at distance i from
		/// the centre, mirrored on both sides. Each weight is then divided by the total, so the
		/// weights sum to 1 and topRatio cancels out. For example, length 3 with sigma 1 gives raw
		/// weights 0.6065, 1, 0.6065, a sum of 2.2131, and final weights 0.274, 0.452, 0.274. An
		/// even length logs an error and leaves outFilter unchanged.
		/// </summary>
		public static void ComputeGaussianFilter1D(float sigma, float[] outFilter)
		{
			if (outFilter.Length % 2 != 1)
			{
				Log.Error("The filter length needs to be an odd number.");

				return;
			}

			var filterRadius = (outFilter.Length - 1) / 2;
			var denominator = 2.0f * sigma * sigma;
			var topRatio = 1.0f / System.Math.Sqrt(System.Math.PI * denominator);
			var val = 0.0f;

			for (var i = 0; i <= filterRadius; i++)
			{
				outFilter[filterRadius - i] = (float)(topRatio * System.Math.Exp(-i * i / denominator));
				outFilter[filterRadius + i] = outFilter[filterRadius - i];
				// The centre is counted once, and every other step adds both mirrored taps.
				val += i == 0 ? outFilter[filterRadius] : outFilter[filterRadius - i] + outFilter[filterRadius + i];
			}

			for (var i = 0; i < outFilter.Length; i++)
			{
				outFilter[i] /= val;
			}
		}

		void UpdateBlurFilters()
		{
			blurHFilter = new float[filterKernelSize];
			// Both kernels are new arrays of filterKernelSize, filled for their own sigma.
			ComputeGaussianFilter1D(sigmaHorizontal, blurHFilter);

			blurVFilter = new float[filterKernelSize];
			ComputeGaussianFilter1D(sigmaVertical, blurVFilter);
		}
	}
}
