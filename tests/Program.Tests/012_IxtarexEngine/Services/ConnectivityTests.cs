using System.Threading.Tasks;
using Ixtarex.Engine;
using Program.Tests.Util;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A website counts as reachable when the device has a link and the site answers a page; an
	/// error answer counts as unreachable.
	/// </summary>
	public class ConnectivityTests
	{
		[Fact]
		public async Task ASiteIsReachableOnlyWhenItAnswersAPage()
		{
			using (var server = new LocalHttpServer(async context =>
			{
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/up" ? 200 : 500;
				var body = System.Text.Encoding.UTF8.GetBytes("ok");
				await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
			}))
			{
				bool linked = await Connectivity.IsConnected();
				Assert.Equal(linked, await Connectivity.PingWebsite(server.Url + "up"));
				Assert.False(await Connectivity.PingWebsite(server.Url + "down"));
			}
		}
	}
}
