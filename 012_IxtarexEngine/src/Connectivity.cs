using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Utility class to check internet connectivity and other network features
    /// </summary>
    public static class Connectivity
    {
        /// <summary>
        /// Checks if the device is connected (cellular or wifi)
        /// </summary>
        /// <param name="ct">Optional cancellation token</param>
        /// <returns>True if the device has internet connectivity, false otherwise</returns>
        public static async Task<bool> IsConnected(CancellationToken ct = new CancellationToken())
        {
            return Platform.PlatformUtil.IsConnected();
        }

        /// <summary>
        /// First checks if the device has a physical internet connection and
        /// then if the website is reachable
        /// Usefull for case when we have a captive portal that can connect the
        /// device to the local network but doesn't actualy have internet access
        /// </summary>
        /// <param name="url">Url / adress to check</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns></returns>
        public static async Task<bool> PingWebsite(string url, CancellationToken ct = new CancellationToken())
        {
            // The local link is checked first, so an offline device returns false at once instead
            // of waiting out the 5000 ms request limit.
            if (await IsConnected(ct))
            {
                return await IsWebsiteReachable(url, 5000, ct);
            }

            return false;
        }

        /// <summary>
        /// Ping the website and check if it's reachable
        /// </summary>
        /// <param name="url"></param>
        /// <param name="ct"></param>
        /// <param name="timeoutMs"></param>
        /// <returns></returns>
        private static async Task<bool> IsWebsiteReachable(string url, int timeoutMs, CancellationToken ct)
        {
            // The linked source cancels when either the caller's token fires or the timeout
            // elapses, whichever comes first.
            using (CancellationTokenSource timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                timeoutSource.CancelAfter(timeoutMs);
                // The token is tied to the client through CancelPendingRequests because
                // GetStringAsync here is given no token. The registration is disposed before the
                // client.
                using (HttpClient httpClient = new HttpClient())
                using (timeoutSource.Token.Register(() => httpClient.CancelPendingRequests()))
                {
                    try
                    {
                        await httpClient.GetStringAsync(url);
                        return true;
                    }
                    catch
                    {
                        // Any failure counts as unreachable, including timeout, cancellation, name
                        // lookup failure or a non-success status, which GetStringAsync throws on.
                        return false;
                    }
                }
            }
        }
    }
}
