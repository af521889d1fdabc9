// Stand-in for the account backend's data-collection consent (see GobbleProfileDataCollection):
// no consent is asked, as for an adult player off Apple's store, and none is missing.
namespace Ixtarex.GoBackend721
{
	public class DataCollectionManager
	{
		public static DataCollectionManager Instance { get; } = new DataCollectionManager();

		public bool RequiresConsentUnder13()
		{
			return false;
		}

		public bool IsApple()
		{
			return false;
		}

		public bool FacebookConsentsAreMissing()
		{
			return false;
		}
	}
}
