// Stand-in for a social network's sign-in token (see SNSManager): the user name it carries.
namespace Ixtarex.Social
{
	public class SNSToken
	{
		public string Username { get; set; }
	}
}
