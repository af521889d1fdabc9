// Stand-in for the account backend's profile (see GobbleProfileDataCollection): the fields read.
namespace Ixtarex.GoBackend721
{
	public class GobbleProfileData
	{
		public string goldust_iden;
		public string profileName;
		public bool goldust_new_account_confirmed;
	}
}
