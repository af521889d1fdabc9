/*
 * Keeps at most one InputBlockScope open. BlockInput disposes any earlier scope before opening a
 * new one, so repeated calls hold a single scope. FreeInput disposes the scope and clears it.
 * Subclasses hear each change through InputBlocked and InputAvailable.
 */
using Game.Components;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Ixtarex.Logs;

    public class InputBlocker
    {
        #region Attributes

        public string BlockerId { private get; set; }

        private InputBlockScope inputBlockScope;

        #endregion

        #region Methods

        public void BlockInput()
        {
            Log.Debug($"Block input for {BlockerId}");

            inputBlockScope?.Dispose();
            inputBlockScope = new InputBlockScope();
            InputBlocked();
        }

        public void FreeInput()
        {
            Log.Debug($"Free input for {BlockerId}");

            // Without a prior BlockInput, or on a second call, this frees nothing.
            inputBlockScope?.Dispose();
            inputBlockScope = null;
            // Runs even when nothing was blocked.
            InputAvailable();
        }

        protected virtual void InputBlocked()
        {
        }

        protected virtual void InputAvailable()
        {
        }

        #endregion
    }
}
