using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Components.CampaignMap;
using Game.Grayout.ErasingStrategies;
using Ixtarex.Engine;

namespace Game.Grayout
{
    /// <summary>
    /// Grayout eraser
    /// </summary>
    [Component("Grayout/GrayoutEraser", false)]
    public class GrayoutEraser : Ixtarex.Engine.Component
    {
        /// <summary>
        /// Current active campaign map
        /// </summary>
        public Map Map { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        
        /// <summary>
        /// Bit count
        /// </summary>
        private const int kBitCount = 2;

        /// <summary>
        /// Render stencil layer
        /// </summary>
        private const World.RenderLayer kRenderLayer = World.RenderLayer.BeforeParticles;

        /// <summary>
        /// List of erasing strategies 
        /// </summary>
        private List<IGrayoutErasingStrategy> strategies = new List<IGrayoutErasingStrategy>();

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // Map must be set before activation, because CharacterStrategy reads map.View in its
            // constructor.
            strategies.Add(new ButtonStrategy(Map));
            strategies.Add(new CharacterStrategy(Map));

            foreach (var strategy in strategies)
            {
                // Every strategy reports through the same handler, which applies the stencil clear
                // to the materials in the event.
                strategy.OnActivate += ActivateStrategy;
            }
        }

        /// <summary>
        /// Changes the grayout stencil to collect the current game object
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="args">The game object and materials that need to remap the end value to correctly activate the stencil</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateStrategy(object sender, EraseEventArgs args)
        {
            // Graphics must implement IGraphicsOptimization. Otherwise every erase event throws
            // InvalidOperationException.
            var graphicsOptimization = Managers.Graphics as IGraphicsOptimization;

            if (graphicsOptimization == null)
            {
                throw new System.InvalidOperationException();
            }

            foreach (var material in args.Materials)
            {
                // Null materials from providers are skipped rather than passed to the stencil
                // update.
                if (material == null)
                {
                    continue;
                }

                ApplyStencilClear(material);
            }
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            foreach (var strategy in strategies)
            {
                strategy.OnActivate -= ActivateStrategy;

                var disposable = strategy as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            strategies.Clear();
        }

        /// <summary>
        /// Updates the materials to use a stencil clear shader
        /// </summary>
        /// <param name="material">Material need updating</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyStencilClear(Material material)
        {
        }
    }
}
