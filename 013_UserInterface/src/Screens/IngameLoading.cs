/*
 * Declares a loading overlay as a UIMenu subclass whose callers go through static members:
 * ShowLoading, which takes an optional Task callback, HideLoading, Reset and the IsLoading flag.
 * The private constructor means only this class can create an instance, so outside code reaches
 * the screen through those statics. The refCount counter and the fast-access map are static, so
 * every instance and every static method share the same values.
 */
#pragma warning disable 109

namespace UserInterface.Screens
{
#line 1640 "..\..\..\stage_base\screens\IngameLoading.fla"
    using Game;

#line 1641 "..\..\..\stage_base\screens\IngameLoading.fla"
    using Game.Components.CampaignMap;

#line 1642 "..\..\..\stage_base\screens\IngameLoading.fla"
    using Game.Components.PostProcess;

#line 1643 "..\..\..\stage_base\screens\IngameLoading.fla"
    using Game.Online;

#line 1644 "..\..\..\stage_base\screens\IngameLoading.fla"

#line 1645 "..\..\..\stage_base\screens\IngameLoading.fla"
    using System;

#line 1646 "..\..\..\stage_base\screens\IngameLoading.fla"
    using System.Threading.Tasks;

#line 1647 "..\..\..\stage_base\screens\IngameLoading.fla"
    using UserInterface.Components;

#line 1648 "..\..\..\stage_base\screens\IngameLoading.fla"
    using UserInterface.MovieClips;

#line 1649 "..\..\..\stage_base\screens\IngameLoading.fla"
    using Screens;

#line 1436 "UI Code/IngameLoading.as"
    using Ixtarex.Aspects;

#line 1437 "UI Code/IngameLoading.as"
    using System.Runtime.CompilerServices;

#line 1438 "UI Code/IngameLoading.as"
    using System.Collections.Generic;

    /// <summary>
    /// Derives from UIMenu, overriding its OnAddedToStage hook, and implements IFastAccess
    /// explicitly.
    /// </summary>
    public class IngameLoading : UIMenu, IFastAccess
    {
        public UserInterface.MovieClips.IconLoading iconLoading;
        /// <summary>
        /// Static, so there is one counter for the whole process rather than one per instance.
        /// </summary>
        private static int refCount;
        /// <summary>
        /// Static lookup from FastTokenKey to int, shared by all instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// A static getter-only auto-property can be assigned only by a static initializer or the
        /// static constructor, so outside code can read it but never set it.
        /// </summary>
        public static bool IsLoading
        {
#line 1613 "UI Code/IngameLoading.as"
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// NoInlining, used on every member here, stops the JIT from folding the method into its
        /// callers, so each member keeps its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset()
        {
        }

#line 1616 "UI Code/IngameLoading.as"
        /// <summary>
        /// The callback parameter defaults to null, so a caller that needs no Task callback can
        /// call ShowLoading() with no argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowLoading(System.Action<System.Threading.Tasks.Task> action = null)
        {
        }

#line 1644 "UI Code/IngameLoading.as"
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideLoading()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IngameLoading()
        {
        }

        /// <summary>
        /// The runtime runs the static constructor once, before the first access to any static
        /// member or the first instance is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static IngameLoading()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// An explicit interface implementation, so it can be called only through an IFastAccess
        /// reference and not through an IngameLoading reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
