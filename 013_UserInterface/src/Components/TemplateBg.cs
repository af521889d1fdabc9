using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class TemplateBg : Sprite
    {
        /// <summary>
        /// Backing store for gameObject, hidden from the debugger view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GameObject gameObjectValue;

        /// <summary>
        /// A private setter, so only TemplateBg itself can assign it.
        /// </summary>
        public GameObject gameObject
        {
            get { return gameObjectValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                gameObjectValue = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplateBg()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TemplateBg_AddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Write-only: callers set the template name but cannot read it back.
        /// </summary>
        public string BgTemplateName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
