using Ixtarex.Engine;
using Ixtarex.Social;
using Game.Scripts.GameManagment;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.Scripts.BackEnd.MessageData;
using Game.Scripts.TapLogic;
using Game.Modals;
using Ixtarex.Analytics.Plus;
using Ixtarex.SocialConnectivity;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using UnityEngine.Assertions;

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
