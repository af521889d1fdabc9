/*
 * Runs a throwaway HTTP server for tests. The constructor picks a port the system reports as free,
 * starts an HttpListener on it, and loops in the background, handing each request to the handler
 * on its own task and then closing the response. Closing the listener in Dispose makes the pending
 * GetContextAsync fail, which ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Program.Tests.Util
{
	/// <summary>
	/// An HTTP server on 127.0.0.1, on a free port, answering each request with the handler.
	/// </summary>
	sealed class LocalHttpServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;

		public LocalHttpServer(Func<HttpListenerContext, Task> handler)
		{
			// Binding to port 0 lets the system choose an unused port; the probe is stopped at
			// once so the HttpListener can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			// Url ends in a slash because HttpListener prefixes must, and callers add their path
			// straight after it.
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					// Fails once Dispose has closed the listener, and returning ends the accept
					// loop.
					try { context = await listener.GetContextAsync(); }
					catch (Exception) { return; }
					// Each request runs on its own task, so a slow handler does not hold up other
					// requests.
					_ = Task.Run(async () =>
					{
						try { await handler(context); }
						catch (Exception) { }
						// Closing the response sends whatever the handler wrote, even when the
						// handler threw.
						try { context.Response.Close(); }
						catch (Exception) { }
					});
				}
			});
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
