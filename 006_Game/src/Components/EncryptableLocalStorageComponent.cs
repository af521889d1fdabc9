/*
 * Registers, under the Components path, a LocalStorageComponent subtype that adds write-only flags
 * and text values about notification popups, the first app launch, the lottery wheel notification,
 * the age gate and parental info. PermanentComponentStorage builds on it, so the player save
 * storage inherits these members.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using static Ixtarex.Engine.World;
using Ixtarex.Engine.UI;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    [Component("Components/EncryptableLocalStorageComponent", false)]
    public class EncryptableLocalStorageComponent : LocalStorageComponent
    {
        #region Member

        
            public bool NotificationPopupAccepted { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public string NotificationPopupFatigue { [MethodImpl( MethodImplOptions.NoInlining )] set{} }

		public bool IsFirstAppLaunch { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
		public string LotteryWheelNotificationShowTime { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public bool ForceResetAgeGate { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
        public bool IsParentalInfoShown { [MethodImpl( MethodImplOptions.NoInlining )] set{} }

        #endregion
    }
}
