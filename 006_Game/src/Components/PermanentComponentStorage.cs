using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace Game.Components
{
    /// <summary>
    /// Abstract base for permanent component storage, built on the encryptable local storage
    /// component.
    /// </summary>
    public abstract class PermanentComponentStorage : EncryptableLocalStorageComponent
    {
        #region In-game managment

        /// <summary>
        /// Protected, so only derived storage classes can create instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PermanentComponentStorage() { }

        #endregion // In-game managment
    }
}
