// Stand-in for the social networks' SDK manager (Facebook and Google sign-in, and the Apple
// sign-in token), a host that can't be had here: nobody is signed in to any network, so no token
// is held and a login request is never answered.
namespace Ixtarex.Social
{
	public class SNSManager
	{
		public static SNSManager Instance { get; } = new SNSManager();

		public static SNSToken FacebookToken { get; private set; }
		public static SNSToken GoogleToken { get; private set; }
		public static SNSToken AppleToken { get; private set; }

		public bool isFBLoggedIn()
		{
			return false;
		}

		public bool isGoogleLoggedIn()
		{
			return false;
		}

		public void FacebookLogin(string permissions, SNS_FLAG flags)
		{
		}

		public void GoogleLogin(SNS_FLAG flags)
		{
		}
	}
}
