/*
 * Supplies MoreWebClient.Post with the request body, which is Parameters URL-encoded as ASCII
 * bytes; Parameters must be set first.
 */
namespace Ixtarex.Util
{
    public class POSTRequestHandler : RequestHandler
    {
        MoreWebClient.Parameters parameters;

        public MoreWebClient.Parameters Parameters { set { this.parameters = value; } }
        public byte[] RequestData { get { return System.Text.Encoding.ASCII.GetBytes(parameters.EncodedString); } }
    }
}
