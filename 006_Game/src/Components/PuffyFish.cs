/*
 * A component registered under "Components/Puffy Fish" that receives a tile, an embedded animator
 * and a material name from outside through set-only properties. Each value is stored in a private
 * field, and the creation and destruction overrides hand control straight back to the base
 * component.
 */
using Ixtarex.Engine;
using Game.Scripts;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    [Component("Components/Puffy Fish")]
    public class PuffyFish : Component
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Tile tile;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string puffyFishMaterialName;

        /// <summary>
        /// Set-only: the value goes into the private animator field declared after the three
        /// properties, so callers can assign it but never read it back here.
        /// </summary>
        public EmbeddedAnimatorComponent Animator
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                animator = value;
            }
        }

        public Tile Tile
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                tile = value;
            }
        }

        public string PuffyFishMaterialName
        {
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                puffyFishMaterialName = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Ixtarex.Engine.EmbeddedAnimatorComponent animator;
        /// <summary>
        /// Calling the base keeps the engine's own creation step for the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnCreate()
        {
            base.OnCreate();
        }
        /// <summary>
        /// Calling the base keeps the engine's own teardown for the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void OnAnimatorEvent(object sender, Ixtarex.Engine.AnimatorEventArgs e)
        {
            
        }
        [MethodImpl(MethodImplOptions.NoInlining)] private void PopVfxModifier(GameObject vfxObject)
        {
           
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public PuffyFish()
        {
        }
    }
}
