/*
 * Checks MoreWebClient against a local server: a download is streamed to a file through a
 * FileRequestHandler that reports sizes and raises start and end events, and a POST sends
 * form-encoded parameters and decodes the reply. The server serves a 200000-byte body in flushed
 * 10000-byte chunks, echoes the method, content type and body it received, returns a text with
 * multi-byte characters, and answers 404 to any other path. Each test downloads into a folder that
 * does not exist yet, and Dispose deletes that folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class MoreWebClientTests : IDisposable
	{
		/// <summary>
		/// Bytes count 0 to 255 and then wrap, so a shifted or missing chunk would change the
		/// content.
		/// </summary>
		static readonly byte[] Body = Enumerable.Range(0, 200000).Select(x => (byte)x).ToArray();
		/// <summary>
		/// Two-byte characters after one ASCII one, so some of them straddle the reads.
		/// </summary>
		static readonly string Text = "a" + new string('\u00e9', 3000);
		/// <summary>
		/// Only a path: neither this folder nor its "sub" folder exists until a download creates
		/// them.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "MoreWebClientTests-" + Guid.NewGuid());

		readonly LocalHttpServer server = new LocalHttpServer(async context =>
		{
			var path = context.Request.Url.AbsolutePath;
			if (path == "/file")
			{
				// The length is given up front, so the client knows TotalSize before the body
				// arrives.
				context.Response.ContentLength64 = Body.Length;
				// Twenty flushed writes of 10000 bytes, so the client gets the body in several
				// reads.
				for (var i = 0; i < Body.Length; i += 10000)
				{
					await context.Response.OutputStream.WriteAsync(Body, i, 10000);
					await context.Response.OutputStream.FlushAsync();
				}
			}
			else if (path == "/echo")
			{
				// Replies with method, content type and body, separated by spaces, so one string
				// shows everything the client sent.
				var request = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
				var reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.ContentType + " " + request);
				await context.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
			}
			else if (path == "/text")
			{
				var reply = Encoding.UTF8.GetBytes(Text);
				await context.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
			}
			else
			{
				// Any other path gets a 404 with an empty body.
				context.Response.StatusCode = 404;
			}
		});

		public void Dispose()
		{
			server.Dispose();
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		FileRequestHandler Handler(string remote)
		{
			var handler = new FileRequestHandler();
			// The arguments are the remote URL, the local path and a relative name.
			handler.Init(server.Url + remote, Path.Combine(folder, "sub", "file.bin"), "sub/file.bin");
			return handler;
		}

		[Fact]
		public void DownloadFileWritesTheBodyAndReportsProgress()
		{
			var handler = Handler("file");
			var progress = 0;
			var ended = false;
			handler.DownloadStarted += (s, e) => progress++;
			handler.DownloadEnded += (s, e) => ended = true;

			// DownloadStarted is raised repeatedly as data arrives, not only once, so it counts
			// progress here.
			new MoreWebClient().DownloadFile(handler);

			Assert.Equal(Body, File.ReadAllBytes(handler.LocalPath));
			Assert.Equal(Body.Length, handler.TotalSize);
			Assert.Equal(Body.Length, handler.DownloadedSize);
			// More than two calls shows progress was reported during the transfer, not only at its
			// start and end.
			Assert.True(progress > 2);
			Assert.True(ended);
		}

		[Fact]
		public void AMissingFileEndsWithoutAFileOrTheEndEvent()
		{
			var handler = Handler("missing");
			var ended = false;
			handler.DownloadEnded += (s, e) => ended = true;

			new MoreWebClient().DownloadFile(handler);

			// A 404 neither creates the file nor raises the end event.
			Assert.False(ended);
			Assert.False(File.Exists(handler.LocalPath));
		}

		[Fact]
		public void ACancelledDownloadStopsAndKeepsWhatCame()
		{
			var handler = Handler("file");
			// Cancelling from the first report that has data stops the download partway through
			// the 20 chunks.
			handler.DownloadStarted += (s, e) =>
			{
				if (handler.DownloadedSize > 0)
					handler.Cancel();
			};

			new MoreWebClient().DownloadFile(handler);

			Assert.True(handler.DownloadedSize > 0);
			Assert.True(handler.DownloadedSize < Body.Length);
			// The file on disk holds exactly the bytes counted as downloaded.
			Assert.Equal(handler.DownloadedSize, new FileInfo(handler.LocalPath).Length);
		}

		[Fact]
		public void PostSendsTheEncodedParametersAndReadsTheReply()
		{
			var handler = new POSTRequestHandler();
			// The key holds a space and the value an ampersand, so both have to be encoded.
			handler.Parameters = new MoreWebClient.Parameters { { "a b", "1&2" } };
			handler.Request = (HttpWebRequest)WebRequest.Create(server.Url + "echo");

			new MoreWebClient().Post(handler);

			// The space becomes "%20" and the ampersand "%26", and the content type is the form
			// type.
			Assert.Equal("POST application/x-www-form-urlencoded a%20b=1%262", handler.Response);

			// A POST with no parameters, to check that the reply is decoded as UTF-8 even when
			// characters straddle reads.
			var text = new POSTRequestHandler();
			text.Parameters = new MoreWebClient.Parameters();
			text.Request = (HttpWebRequest)WebRequest.Create(server.Url + "text");
			new MoreWebClient().Post(text);
			Assert.Equal(Text, text.Response);
		}
	}
}
