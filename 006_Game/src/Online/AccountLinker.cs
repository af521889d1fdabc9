/*
 * Reacts to the social manager's SNS connection check by asking the online component for the
 * account status. When the response has no account, it waits three seconds, leaves the region
 * check for two SNS types, and asks for the username again. When the account has a profile of its
 * own, it stores an AccountConflict, raises AccountConflicted and waits for the player's choice; a
 * Cancel choice logs the SNS out before AccountConflictResolved fires. Otherwise, each returned
 * credential is raised through OnNewAccountLinked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game.Online {

	[Component ("Online/Account Linker", false)]
    public class AccountLinker : Component, IFastAccess {
        /// <summary>
        /// The handler goes on the shared SocialManager instance, and OnStop removes the same
        /// delegate, so each start should be matched by a stop.
        /// </summary>
        public override void OnStart() {
            SocialManager.Instance.OnSNSConnectionChecked += OnSnsLoginChecked;
        }

        public override void OnStop() {
            SocialManager.Instance.OnSNSConnectionChecked -= OnSnsLoginChecked;
        }

        /// <summary>
        /// These events forward add and remove to private delegate fields, which are invoked with
        /// null-conditional calls, so nothing runs when there are no subscribers.
        /// </summary>
        public event Action<string> OnNewAccountLinked {
            add => OnNewAccountLinkedField += value;
            remove => OnNewAccountLinkedField -= value;
        }
        
        /// <summary>
        /// Set only when a profile conflict is found and never cleared here, so it keeps the most
        /// recent conflict after resolution.
        /// </summary>
        public AccountConflict AccountConflict { get; private set; }
        public event EventHandler<AccountConflict> AccountConflicted {
            add => AccountConflictedField += value;
            remove => AccountConflictedField -= value;
        }
        
        public event EventHandler<EAccountLinkerChoice> AccountConflictResolved {
            add => AccountConflictResolvedField += value;
            remove => AccountConflictResolvedField -= value;
        }
        
        /// <summary>
        /// Runs as async void, so the event raiser does not await it; a false status result ends it
        /// with no event raised.
        /// </summary>
        async void OnSnsLoginChecked(SocialManager.SNSType type) {

			Ixtarex.CaptainPlanet.CaptainPlanet cp = Ixtarex.CaptainPlanet.CaptainPlanet.Instance;
			SocialManager sm = SocialManager.Instance;

			EasyOnlineComponent eoc = GetComponent<EasyOnlineComponent>();

			// -----

			JObject response;

			if (await eoc.Account_Status(out response)) {

				bool hasAccount = response.GetJObject("account") != null;

				if (hasAccount == false) {
					// The wait comes first, then the two region-leave calls run one after the
					// other, and only then is the username requested for the SNS that triggered
					// the check.
					await Task.Delay(3000);
					// The player likely logged on too quickly on SNS, before the badge logged in.
					await sm.OnSnsLoginCheckLeaveRegion(SocialManager.SNSType.FacebookCapacitor);
					await sm.OnSnsLoginCheckLeaveRegion(SocialManager.SNSType.GameCenter);
					sm.RequestSnsUsername(type);
				} else {
					// The account tells what the social login found: a profile of its own is another
					// profile, a conflict the player resolves; else the login is linked to this one.
					SnsInfo info = response.GetJObject("account").ToObject<SnsInfo>();
					if (info.hasProfile) {
						AccountConflict = new AccountConflict(info);
						AccountConflictedField?.Invoke(this, AccountConflict);
						EAccountLinkerChoice choice;
						try {
							// Suspends until the conflict's Resolution completes; a cancelled
							// resolution becomes Cancel so AccountConflictResolved still fires.
							choice = await AccountConflict.Resolution;
						} catch (OperationCanceledException) {
							choice = EAccountLinkerChoice.Cancel;
						}
						// A cancelled conflict undoes the social login.
						if (choice == EAccountLinkerChoice.Cancel)
							LogoutEverything(type);
						AccountConflictResolvedField?.Invoke(this, choice);
					} else {
						// A null credentials list raises nothing; a list of two strings raises
						// OnNewAccountLinked twice, in list order.
						info.credentials?.ForEach(credential => OnNewAccountLinkedField?.Invoke(credential));
					}
				}
			}

		}


        /// <summary>
        /// GameCenter calls GIN's logout and then the Facebook logout finish; any other type calls
        /// the input logout finish and then the same finish, each given the type as an int.
        /// </summary>
        void LogoutEverything(SocialManager.SNSType type) {
            if (type == SocialManager.SNSType.GameCenter) {
                GIN.Instance.Logout();
                SocialManager.Instance.OnFacebookLogoutFinish(OpType: (int)type);
            } else {
                SocialManager.Instance.OnInputFacebookLogoutFinish(OpType: (int)type);
                SocialManager.Instance.OnFacebookLogoutFinish(OpType: (int)type);
            }
        }
        
        
        public enum EAccountLinkerChoice {
            Cancel,
            SwitchRemote,
            MergeLocal,
            MergeRemote,
        }

        public enum ESNSConflictMode {
            Switch,
            Conflict,
            Unknown,
        }

        /// <summary>
        /// The "account" JSON object is deserialized into this shape; only hasProfile and
        /// credentials are read by this class.
        /// </summary>
        public struct SnsInfo {
            public long gold;
            public int levelsCompleted;
            public string selectedCharacter;
            public bool canMerge;
            public bool canSwitch;
            public bool hasProfile;
            public bool success;
            public int characterCount;
            public string name;
            public ESNSConflictMode conflictMode;
            public List<string> credentials;
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Action<string> OnNewAccountLinkedField;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<AccountConflict> AccountConflictedField;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler<EAccountLinkerChoice> AccountConflictResolvedField;

        static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue(int token, int level, object value) {}
    }

}
