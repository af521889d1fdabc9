/*
 * Applies colour-table grading as a render pass. Prepare collects the non-null
 * ColorTableComponents in the scene, filtered by render layer when the render type asks for it,
 * and uploads up to four of their amounts to the mix material. Render reads that collected list,
 * so Prepare must run first. With scene tables, Render blits each enabled table through the mix
 * material; with none, it blits the standard table at this component's own Amount. OnPostRender
 * pushes the current table and amount into the colour-table material once Amount has marked the
 * component dirty.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Runtime = Ixtarex.Engine;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Color table Post Process", false)]
    [KeepInHeadlessMode(false)]
    public class ColorTablePostProcessComponent : Component, IPostProcess, IDisposable, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // Tile-local storage is off after creation, so Render takes only the plain blit.
            tileLocalStorageSupported = false;
            renderPass = RenderPassType.Order2;
            currentColorTableTexture = null;
            currentColorTableAmount = Amount;
            currentColorTableTarget = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Disposes the colour-table material, and the last pass output if it is still live.
            if (colorTableMaterial != null)
                colorTableMaterial.Dispose();

            if ((currentColorTableTarget != null) && (!currentColorTableTarget.IsDisposed))
                currentColorTableTarget.Dispose();
        }

        bool IPostProcess.ForceUseTargetDepth
        { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Prepare()
        {
            // Materialised into a list so that Render and OnPostRender both use the snapshot taken
            // here.
            colorTables = ColorTables.Where(x => x != null).ToList();
            Vector4 weights = Vector4.Zero;
            Vector4 useColorTable = Vector4.Zero;
            // Only the first four tables fit the Vector4s. With six tables, slots 0-3 get their
            // amounts and UseColorTable becomes (1,1,1,1); with two, slots 2 and 3 stay 0.
            for (int i = 0; i < Math.Min(4, colorTables.Count); ++i)
            {
                weights[i] = colorTables[i].Amount;
                useColorTable[i] = 1;
            }
            mixMaterial.Parameters["Weights"].Value = weights;
            mixMaterial.Parameters["UseColorTable"].Value = useColorTable;
            mixMaterial.UploadParameters();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(IRenderPassContext ctxt, Texture inColor = null)
        {
            // Returns early only when tables exist and every Amount is 0 or less. An empty list
            // keeps allZero true but falls through to the standard-table path.
            bool allZero = true;
            foreach (var table in colorTables)
                allZero = allZero && (table.Amount <= 0);
            if (allZero && (colorTables.Count > 0))
                return;

            // With grading globally disabled, the colour is not resolved and the current table and
            // amount are reset; the standard path below then forces its amount to 0.
            if (GlobalEnabled)
                ctxt.ResolveColor();
            else
            {
                currentColorTableTexture = null;
                currentColorTableAmount = 0;
            }

            if (colorTables.Count > 0)
            {
                // Opens one output pass for each table that has Amount above 0 and a texture;
                // other tables are skipped.
                for (int i = 0; i < colorTables.Count; ++i)
                {
                    var colorTableComponent = colorTables[i];
                    if (colorTableComponent != null)
                    {
                        if (colorTables.Count > 0)
                        {
                            if ((colorTableComponent.Amount > 0.0f) && (colorTableComponent.Texture != null))
                            {
                                // The amount is scaled by RenderPassTime. Example: RenderPassTime
                                // 0.5 and Amount 0.8 give 0.4 in x of Amounts.
                                currentColorTableAmount = ctxt.RenderInfo.RenderPassTime * colorTableComponent.Amount;
                                currentColorTableTarget = ctxt.BeginRenderPassOutput(ctxt.TargetBuffer.FrameBufferType, false);
                                {
                                    mixMaterial.Parameters["RT"].Value = inColor as Texture;
                                    // i is always below Count here, so i % Count equals i and this
                                    // is colorTableComponent's own texture.
                                    var table2 = colorTables[i % colorTables.Count].Texture;
                                    mixMaterial.Parameters["ColorTables"].Value = table2;
                                    mixMaterial.Parameters["Amounts"].Value = new Vector4(currentColorTableAmount, 0, 0, 0);
                                    mixMaterial.UploadParameters();
                                    RenderingContext.BlitFullscreen(ctxt, mixMaterial);
                                }
                                ctxt.EndRenderPassOutput();
                            }
                        }
                    }
                }
            }
            else
            {
                // No scene tables: the standard table from the resource pack is used with this
                // component's own Amount. That amount is forced to 0 when the engine's present
                // settings disable colour tables or grading is off globally.
                currentColorTableTexture = standardTable;
                var amount = Amount;
                if ((Runtime.Engine.Present.DisableColorTable) || (!GlobalEnabled))
                    amount = 0;
                currentColorTableAmount = ctxt.RenderInfo.RenderPassTime * amount;
                currentColorTableTarget = ctxt.BeginRenderPassOutput(ctxt.TargetBuffer.FrameBufferType, false);
                {
                    colorTableMaterial.Parameters["RT"].Value = inColor as Texture;
                    colorTableMaterial.Parameters["ColorTable"].Value = currentColorTableTexture;
                    colorTableMaterial.Parameters["Amount"].Value = currentColorTableAmount;
                    colorTableMaterial.UploadParameters();
                    if (tileLocalStorageSupported)
                        RenderingContext.BlitFullscreen(ctxt, colorTableMaterial, colorTableTLSModifier);
                    RenderingContext.BlitFullscreen(ctxt, colorTableMaterial);
                }
                ctxt.EndRenderPassOutput();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostRender(RenderInfo renderInfo)
        {
            // Runs only after the Amount setter has set Dirty, and clears it at the end, so later
            // frames skip this until the next assignment.
            if (Dirty)
            {
                Texture texture = currentColorTableTexture;
                // With no current texture, falls back to the first scene table's texture.
                if ((texture == null) && (colorTables.Count > 0))
                    texture = colorTables[0].Texture;
                var amount = currentColorTableAmount;
                if ((Runtime.Engine.Present.DisableColorTable) || (!GlobalEnabled))
                    amount = 0;

                // Both substance parameters are left untouched when no texture is found, but Dirty
                // is still cleared.
                if (texture != null)
                    colorTableMaterial.SubstanceParameters["Amount"].Value = amount;
                if (texture != null)
                    colorTableMaterial.SubstanceParameters["ColorTable"].Value = texture;

                Dirty = false;
            }
        }


        [Ixtarex.Util.RangeAttribute(0.0f, 1.0f)]
        public float Amount { [MethodImpl(MethodImplOptions.NoInlining)] get { return amount; } [MethodImpl(MethodImplOptions.NoInlining)] set { amount = value; Dirty = true; } }
        public string RenderLayer { [MethodImpl(MethodImplOptions.NoInlining)] get { return renderLayer; } [MethodImpl(MethodImplOptions.NoInlining)] set { renderLayer = value; } }

        public bool PostProcessEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        public int PostProcessPassCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return renderPass.RenderPassCount; } }
        public static bool GlobalEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return globalEnabled; } [MethodImpl(MethodImplOptions.NoInlining)] set { globalEnabled = value; } }
        /// <summary>
        /// Empty when there is no scene. With render type PostProcessLayerFilter only components on
        /// RenderLayer are requested; otherwise null is passed as the layer.
        /// </summary>
        IEnumerable<ColorTableComponent> ColorTables { [MethodImpl(MethodImplOptions.NoInlining)] get { return ((Scene != null) ? Scene.GetComponents<ColorTableComponent>(RenderType == PostProcessComponent.RenderTypes.PostProcessLayerFilter ? RenderLayer : null) : new ColorTableComponent[0]); } }

        bool tileLocalStorageSupported = false;
        Texture currentColorTableTexture;
        float currentColorTableAmount;
        RenderTarget currentColorTableTarget;
        float amount;
        string renderLayer;
        List<ColorTableComponent> colorTables;
        static bool globalEnabled = true;

        private Texture standardTable = null;
        private Material colorTableMaterial = null;
        private Material.TechniqueModifier colorTableTLSModifier;

        private Material mixMaterial = null;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadResources()
        {
            // Null when the pack's standard table is not initialised. The cast throws if the
            // current pack is not a ColorTablePostProcessResourcePack.
            standardTable = ((ColorTablePostProcessResourcePack)Resource.CurrentPack).StandardTable.IsInitialized ? ((ColorTablePostProcessResourcePack)Resource.CurrentPack).StandardTable.Texture : null;
            // The material and its tile-local-storage modifier are created once and reused on
            // later calls.
            if (colorTableMaterial == null)
            {
                colorTableMaterial = Resource.CreateMaterial("Fx/ColorTable.xml");
                colorTableTLSModifier = colorTableMaterial.CreateModifier("TILE_LOCAL_STORAGE_SUPPORTED");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public ColorTablePostProcessComponent() { }
        [MethodImpl(MethodImplOptions.NoInlining)] static ColorTablePostProcessComponent() { }
    }
}
