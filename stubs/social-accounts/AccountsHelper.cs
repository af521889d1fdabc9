// Stand-in for the social networks' SDK account store (see SNSManager): no network is signed in,
// so none holds a token or an e-mail address. The network is any of the social manager's types.
namespace Ixtarex.Social
{
	public class AccountsHelper
	{
		public static AccountsHelper Instance { get; } = new AccountsHelper();

		public bool IsSNSLoggedIn(System.Enum snsType)
		{
			return false;
		}

		public SNSToken GetSNSToken(System.Enum snsType)
		{
			return null;
		}

		public string GetAccountEmail(System.Enum snsType)
		{
			return null;
		}
	}
}
