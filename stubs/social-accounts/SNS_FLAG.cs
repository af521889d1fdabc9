// Stand-in for the social networks' SDK login flags (see SNSManager): only the one the callers pass.
namespace Ixtarex.Social
{
	public enum SNS_FLAG
	{
		NONE,
	}
}
