using System;
using System.Reactive.Linq;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Flash.Events;
using static Ixtarex.CaptainPlanet.SocialManager;
using Ixtarex.Collections;

namespace UserInterface.Screens
{
	public partial class SplashLogin
	{
		private SocialManager SocialManager => Access.Get<GlWrapper>().GetSocialManager();

		private readonly InfoAudio audio;

		public SNSType SnsType;
		public Action OnLoginEarlyStarted;
		public Action OnLoginEarlyFailed;
		public Action OnLoginFinished;
		
		
		public async void StartLogin()
		{
			// parse early login string params 
			var snsLoginId = GlWrapper.GetStringParams("loginEarlySns");
			var newSnsType = SNSType.Guest;
			
			// init the social manager
			SocialManager.Initialize();

			// listen for connection changes 
			var hasChildListener = false;
			EventsHelper.AddListener(
				Access.Get<DefaultInternet>(),
				this,
				Internet.INTERNET_STATUS_CHANGE,
				(sender, args) =>
				{
					var isConnected = (args as ValueEventArgs<bool>)?.Value;

					if (isConnected != true) return;

					if (hasChildListener == false)
					{
						hasChildListener = true;
						// listen for login complete, has to be just once 
						SocialManager.LoginFinished
							// tackle social menu, our own events manager,  making it trigger only once
							.Where(_ => hasChildListener)
							// trigger just once
							.First()
							// login finish callback 
							.Subscribe(LoginFinished);
					}

					OnHandleInternetSuccess();
				});
			EventsHelper.AddListener(
				Access.Get<DefaultInternet>(),
				this,
				Internet.INTERNET_STATUS_UNREACHABLE,
				(sender, args) =>
				{
					var isConnected = (args as ValueEventArgs<bool>)?.Value;

					if (isConnected != true) return;
					
					OnHandleInternetFail();
				});

			// user has logged in previous section or is a guest account 
			if (SocialManager.SnsType != SNSType.Null)
			{
				LoginFinished(SocialManager.SnsType);
				return;
			}

			// deep link login
			var earlyLoginAction = IsLoginEarlyEvent(snsLoginId, out newSnsType);
			if (earlyLoginAction)
			{
				this.SnsType = newSnsType;

				#if MC_CountlyPluginEnabled
				Countly.SetIsLoginEarly(true);
				#endif
				
				OnLoginEarlyStarted?.Invoke();
				var earlyLoginResult = await SocialManager.LoginEarly(newSnsType);
				if (earlyLoginResult == false)
				{
					OnLoginEarlyFailed?.Invoke();
				}
			}
		}

		private void OnHandleInternetSuccess()
		{
			#region Player Origin social info to backend when social login success
			var snsUser = SocialManager.GetSocialUser();
			var isSocialLogged = SocialManager.SnsType != SNSType.Guest &&
			                     SocialManager.SnsType != SNSType.Null;
			if (isSocialLogged)
			{
				SaveData.GetInstance().SmSource = (int)snsUser.SnsType;
			}
			#endregion
		}

		private void OnHandleInternetFail()
		{
			// if we are login with google play game service or "sns guest" 
			if (SocialManager.SnsType == SNSType.Guest)
			{
				SaveData.GetInstance().SmSource = (int)SNSType.Guest;
			}
			else
			{
				var type = Application.platform == RuntimePlatform.IPhonePlayer
						? SNSType.Gp_IOS
						: SNSType.Gp_Android;

				// we dont have info about account type, ios only
				SaveData.GetInstance().SmSource = (int) type;
				SocialManager.LoginFinished.OnNext(SNSType.Guest);
				
			}
		}

		private void LoginFinished(SNSType obj)
		{
			var earlyLoginAction = IsLoginEarlyEvent(GlWrapper.GetStringParams("loginEarlySns"), out var newSnsType);
			var snsUser = SocialManager.GetSocialUser();
			string UIP = snsUser.UIP;

			// we dont have info about account type, ios only
			SaveData.GetInstance().SmSource = (int) SNSType.Guest;

			switch (SocialManager.SnsType)
				{
				case SNSType.Facebook:
				case SNSType.FbWeb:
					UIP = snsUser.FB_ID;
					break;
				case SNSType.Gp_IOS:
				case SNSType.AppleSignIn:
					SaveData.GetInstance().SmSource = (int) SocialManager.SnsType;
					UIP = snsUser.GetPlatformUUID(SocialManager.SnsType);
					break;
				case SNSType.Gp_Android:
				case SNSType.Google:
					SaveData.GetInstance().SmSource = (int) SocialManager.SnsType;
					UIP = snsUser.GetPlatformUUID(SocialManager.SnsType);
					if (SdkManager.Instance.IsPluginExist(SdkPlugins.AppLovin) &&
					    Application.platform == RuntimePlatform.Android)
					{
						AppLovin.SetUserId(snsUser.GP_ID);
					}

					break;
				case SNSType.Guest:
					break;
				default:
					if (SocialManager.SnsType == SNSType.Null ||
					    SocialManager.SnsType == SNSType.Max)
					{
						if (earlyLoginAction)
						{
							//send to sns login early fail
							//record login
							AnalyticsManager.Instance.EarlyLogin(newSnsType, false);
						}
					}
					break;
				}
	
			SaveData.GetInstance().Uip = UIP;
			SaveData.GetInstance().Ugid = snsUser.GUID;
			SaveData.GetInstance().UnionGuid = snsUser.UnionGuid;

			#if MC_CountlyPluginEnabled
			Countly.LastLoginSNS = (int)SocialManager.SnsType;
			#endif

			AnalyticsManager.LoginSNSType = SocialManager.SnsType;
        
			if (SocialManager.SnsType == SNSType.Gp_Android)//for gp_android, we has second SDK login
			{
				SocialManager.SpecialAfterSuccess();
			}

			//for early check
			if (earlyLoginAction)
			{
				//send to sns login early success
				//record login
				AnalyticsManager.Instance.EarlyLogin(newSnsType);
			}

			OnLoginFinished?.Invoke();
		}

		
	}
}
