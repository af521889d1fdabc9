/*
 * A text field subclass set up through Init with a point on the stage and its text; two timing
 * constants and a static DestroyFloatingText(object) method stand beside it.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class FloatingText : UITextField
    {
        private const float animTime = 2500f;

        /// <summary>
        /// A tenth of animTime: 250 against 2500.
        /// </summary>
        private const float fadeTime = 250f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(Vector2 stagePosition, string text)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DestroyFloatingText(object obj)
        {
        }
    }
}
