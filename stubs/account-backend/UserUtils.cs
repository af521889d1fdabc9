// Stand-in for the account backend's session helpers (see GobbleProfileDataCollection): no
// session is ever open, so there is none to remove and no sign-in data to read or save.
namespace Ixtarex.GoBackend721
{
	public static class UserUtils
	{
		public static void RemoveGobbleSession()
		{
		}

		public static GADataObject GetNGData()
		{
			return null;
		}

		public static void SaveAuthToken(GADataObject data)
		{
		}

		public static void SaveGetBackUUID(GADataObject data)
		{
		}
	}
}
