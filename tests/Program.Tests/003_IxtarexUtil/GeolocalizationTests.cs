/*
 * Checks how an edge list of networks is loaded, from a local file if one exists and otherwise
 * from a URL, and how an address or the client's own address is matched against that list. Each
 * test gets a fresh temp file name and a local HTTP server whose paths serve a one-network list, a
 * client address inside that network, and a reply that comes too late. Dispose stops the server
 * and removes the file, whether or not a test wrote it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class GeolocalizationTests : IDisposable
	{
		/// <summary>
		/// A new name for each test instance, so the tests never see one another's files.
		/// </summary>
		readonly string file = Path.Combine(Path.GetTempPath(), "EdgeList-" + Guid.NewGuid() + ".txt");

		/// <summary>
		/// Any unknown path, and "/slow" once its delay ends, is answered with an empty body.
		/// </summary>
		readonly LocalHttpServer server = new LocalHttpServer(async context =>
		{
			var text = "";
			switch (context.Request.Url.AbsolutePath)
			{
				// One /8 network, which the address served on "/ip" falls inside.
				case "/edgelist": text = "10.0.0.0/8\n"; break;
				case "/ip": text = "10.1.2.3\n"; break;
				// Three seconds, well past the 200 ms timeout that the slow test passes in.
				case "/slow": await Task.Delay(3000); break;
			}
			var bytes = Encoding.UTF8.GetBytes(text);
			await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
		});

		public void Dispose()
		{
			server.Dispose();
			File.Delete(file);
		}

		[Fact]
		public void TheClientIsLocatedInTheEdgeListFile()
		{
			// The comment line and the blank line are skipped, the trailing comment is cut from
			// the host line, and a lone host counts as one entry, so there are 3 entries, one of
			// them IPv6.
			File.WriteAllText(file, "# networks\n192.168.0.0/16\n\n203.0.113.7  # one host\n2001:db8::/32\n");
			// The arguments are the file, the list URL (none here), the URL that gives the
			// client's address, and a timeout in milliseconds.
			var geolocalization = new Geolocalization(file, null, server.Url + "ip", 1000);

			// LoadEdgeList returns the number of entries it kept.
			Assert.Equal(3, geolocalization.LoadEdgeList().Result);
			Assert.True(geolocalization.FromLocalFile);
			Assert.True(geolocalization.IsInEdgeList(IPAddress.Parse("192.168.44.1")));
			Assert.False(geolocalization.IsInEdgeList(IPAddress.Parse("192.169.0.1")));
			Assert.True(geolocalization.IsInEdgeList(IPAddress.Parse("203.0.113.7")));
			Assert.False(geolocalization.IsInEdgeList(IPAddress.Parse("203.0.113.8")));
			Assert.True(geolocalization.IsInEdgeList(IPAddress.Parse("2001:db8:1::5")));
			// The client's address from "/ip" lies in the served /8 network, which is not in this
			// file, so it is not in the list.
			Assert.False(geolocalization.IsClientInEdgeList().Result);
		}

		[Fact]
		public void WithoutTheFileTheEdgeListIsFetched()
		{
			// No file is written here, so the list has to come from the "/edgelist" URL.
			var geolocalization = new Geolocalization(file, server.Url + "edgelist", server.Url + "ip", 1000);

			Assert.Equal(1, geolocalization.LoadEdgeList().Result);
			Assert.False(geolocalization.FromLocalFile);
			Assert.True(geolocalization.IsClientInEdgeList().Result);
		}

		[Fact]
		public void NoListASlowServerAndABadLineFail()
		{
			// Neither a file nor a URL is given, so there is nothing to load from.
			Assert.ThrowsAsync<FileNotFoundException>(() => new Geolocalization(file, null, null, 1000).LoadEdgeList()).Wait();
			// The file still does not exist, so the slow URL is used and the 200 ms timeout
			// cancels the request.
			Assert.ThrowsAsync<TaskCanceledException>(() => new Geolocalization(file, server.Url + "slow", null, 200).LoadEdgeList()).Wait();

			// A prefix of 40 bits cannot apply to a 32-bit IPv4 address.
			File.WriteAllText(file, "10.0.0.0/40\n");
			Assert.ThrowsAsync<FormatException>(() => new Geolocalization(file, null, null, 1000).LoadEdgeList()).Wait();
		}
	}
}
