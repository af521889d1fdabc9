/*
 * Holds a request's response code and body, and completes a task with the request itself once
 * SetCompleted stores them.
 */
using System.Threading.Tasks;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Ixtarex.Templates;

namespace Ixtarex.CaptainPlanet
{
public class GaiaRequest
{
	int responseCode;
	string response;
	TaskCompletionSource<GaiaRequest> completion = new TaskCompletionSource<GaiaRequest>();

    public int ResponseCode { get; private set; }
    public string Response { get; private set; }
    public Task<GaiaRequest> Task { get { return completion.Task; } }

    /// <summary>
    /// Call this only once, because a second SetResult on the already completed task throws.
    /// </summary>
    public void SetCompleted(int responseCode, string response)
    {
        ResponseCode = responseCode;
        Response = response;
        completion.SetResult(this);
    }
}
}
