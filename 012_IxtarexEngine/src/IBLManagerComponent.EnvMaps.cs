/*
 * Blends image-based-lighting environment maps. ApplyEnvMap sets the global environment map and
 * ambient colour. BlendEnvMaps always applies the first entry that way. With two or more entries
 * it also fills two technique modifiers with the probes' maps and weights, binds the six cube-face
 * targets as input textures and sets up the blend material. It then removes the inputs and
 * disposes the modifiers. The methods use fields shared across the class: the renderer, the blend
 * material, the parameter-name arrays and the blend targets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The environment-map blending of IBLManagerComponent, written for a rendering interface that the
    /// engine doesn't have (renderer settings, global shader values, technique passes): kept out of the
    /// build (see 012's NotBuilt.props). Nothing else in the class calls these two methods.
    /// </summary>
    public partial class IBLManagerComponent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyEnvMap(Texture envMap, Color avgColor)
        {
            if(envMap == null) return;
            var sc = renderer.RenderingSettings.ToneMapSettings;
            // Each positive channel is raised to the tone-map saturation; other channels stay as
            // they are. For example, R 0.25 with saturation 2 becomes 0.0625.
            avgColor.R = avgColor.R > 0.0f ? MathUtils.Pow(avgColor.R, sc.Saturation) : avgColor.R;
            avgColor.G = avgColor.G > 0.0f ? MathUtils.Pow(avgColor.G, sc.Saturation) : avgColor.G;
            avgColor.B = avgColor.B > 0.0f ? MathUtils.Pow(avgColor.B, sc.Saturation) : avgColor.B;
            Shader.SetGlobal("envGenMap", envMap);
            var p = new Vector4(avgColor.R, avgColor.G, avgColor.B, 1.0f);
            Shader.SetGlobal("globalAmbient", p);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BlendEnvMaps(List<EnvMapBlendEntry> entries)
        {
            // A single entry needs no blending: its map becomes the global one and nothing else
            // runs.
            if(entries.Count == 1) {
                ApplyEnvMap(entries[0].Probe.EnvMap, entries[0].Probe.EnvMapAverageColor);
                return;
            }

            // With no entries, ApplyEnvMap returns at once on the null map, so the global values
            // set before stay.
            if (entries.Count > 1) {
                ApplyEnvMap(entries[0].Probe.EnvMap, entries[0].Probe.EnvMapAverageColor);
            } else {
                ApplyEnvMap(null, default(Color));
            }

            if (envMapBlendMaterial != null) {
                for (int i = 0; i < techniqueNames.Length; ++i) {
                    var t = envMapBlendMaterial.Techniques[techniqueNames[i]];
                    // A missing technique ends the method before any modifier is made.
                    if (t == null)
                        return;
                    // Shader variation 1 is the low-end one, and 0 is the full one.
                    t.ShaderVariationIndex = s_LowEndMode ? 1ul : 0ul;
                }
            }

            RenderTechnique.PassName pn = new RenderTechnique.PassName("Default");

            Vector3[] probeCenters = { Vector3.zero, Vector3.zero };

            posFacesTechMod = new Material.TechniqueModifier();
            negFacesTechMod = new Material.TechniqueModifier();

            MaterialConstants inputProbes = posFacesTechMod.Set("posFaces").FragmentConstants;
            MaterialConstants inputWeights = posFacesTechMod.Set("posFaces").FragmentConstants;
            inputProbes.SetNamedConstant("numProbes", entries.Count);

            // pass numprobes to the shader prepare its computations
            int idx = 0;
            // The first entry fills posFaces. The next one fills negFaces at index idx - postface,
            // which is 1. After two entries idx is 2. With more than two, the loop breaks after
            // its first pass with idx at 1.
            while (idx < entries.Count) {
                int postface = idx;
                inputProbes.SetNamedConstant(envMapParamNames[idx], entries[idx].Probe.EnvMap);
                inputWeights.SetNamedConstant(weightParamNames[idx], entries[idx].BlendWeight);
                probeCenters[idx].Set(entries[idx].Probe.POI.WorldPosition);
                ++idx;
                if (idx < entries.Count) {
                    inputProbes = negFacesTechMod.Set("negFaces").FragmentConstants;
                    inputWeights = negFacesTechMod.Set("negFaces").FragmentConstants;
                    inputProbes.SetNamedConstant(envMapParamNames[idx - postface], entries[idx].Probe.EnvMap);
                    inputWeights.SetNamedConstant(weightParamNames[idx - postface], entries[idx].BlendWeight);
                    probeCenters[idx].Set(entries[idx].Probe.POI.WorldPosition);
                }

                // AddIfNotPresent keeps further passes of the loop from listing the same modifiers
                // twice.
                renderer.RenderingSettings.TechniqueModifierList.AddIfNotPresent(negFacesTechMod);
                renderer.RenderingSettings.TechniqueModifierList.AddIfNotPresent(posFacesTechMod);

                if (entries.Count > 2) {
                    break;
                }
            }

            Vector3 wWorld = -(probeCenters[0] - probeCenters[1]);
            // The weight grows from 0.5 towards 1 as the direction between the two probe centres
            // turns upward. Taking InverseLerp as (v − a)/(b − a), a dot of -1 gives 4/4.2 ≈
            // 0.952, so the weight is about 0.976.
            float weight = MathUtils.Lerp(0.5f, 1f, MathUtils.InverseLerp(-5f, -0.8f, Vector3.Dot(Vector3.Normalize(wWorld), Vector3.UnitY)));
            // The last probe centre written is the one the global probe component and the shader
            // receive.
            IBLGlobalProbeComponent.SetAnimalWorldNormal(probeCenters[idx - 1]);
            inputProbes.SetNamedConstant("miniProbePosWorld", probeCenters[idx - 1]);
            inputWeights.SetNamedConstant("miniProbeWeight", weight);

            var bindings = envMapBlendTargets[0];

            // The depth texture is used when the first target has one; otherwise its colour
            // texture is used.
            var envMap = (bindings.DepthTexture != null)? bindings.DepthTexture : bindings.ColorTexture;

            RenderInfo renderInfo = new RenderInfo(envMap);
            renderInfo.TechniqueName = new RenderTechnique.TechniqueName("textureLoadPosXFace");
            renderInfo.PassName = pn;
            renderInfo.Camera = null;

            // select the faces to be computed and only iterate over those
            RenderModule.RenderingSettings.FaceMask faceMask = new RenderModule.RenderingSettings.FaceMask();
            // Only the positive X face at mip level 0 is computed.
            faceMask.Enable(RenderModule.RenderingSettings.TexturesFace.CubemapPositiveXFaceBit);
            int mipMapLevel = 0;

            renderer.RenderingSettings.CubeFaceMask = faceMask;
            renderer.RenderingSettings.CubeMipMapMask = new RenderModule.RenderingSettings.MipMapMask(mipMapLevel);

            // The six blend targets are bound in face order +X, −X, +Y, −Y, +Z, −Z, so the array
            // needs at least six.
            renderer.AddInputTexture("textureLoadPosXFace", envMapBlendTargets[0]);
            renderer.AddInputTexture("textureLoadNegXFace", envMapBlendTargets[1]);
            renderer.AddInputTexture("textureLoadPosYFace", envMapBlendTargets[2]);
            renderer.AddInputTexture("textureLoadNegYFace", envMapBlendTargets[3]);
            renderer.AddInputTexture("textureLoadPosZFace", envMapBlendTargets[4]);
            renderer.AddInputTexture("textureLoadNegZFace", envMapBlendTargets[5]);

            // The material is set up only once the modifiers and the input textures are in place.
            envMapBlendMaterial.SetUp(0);

            // Every input slot is cleared, not only the six bound above.
            for (int i = 0; i < (int)RenderModule.RenderingSettings.Textures.Count; ++i) {
                renderer.RemoveInputTexture(new Sampler.ID(i));
            }

            // The modifiers are made anew on each call, so they are disposed here.
            posFacesTechMod.Dispose();
            negFacesTechMod.Dispose();
        }
    }
}
