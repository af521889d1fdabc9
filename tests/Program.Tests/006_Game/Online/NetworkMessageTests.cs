/*
 * Builds raw server frames and payloads by hand, then feeds them to GameSocket.ParseIncomingJson
 * and to the DeserializePayload of NetworkMessage and the typed message classes. Frames that are
 * too short, have the wrong start byte, claim more payload than they hold, or carry a payload with
 * a different leading byte must be refused. A named message keeps its JSON fields as parameters
 * that can be read with GetParam. An answer built from that message's Index can nest one of those
 * fields under a new parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Game.Online;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// What the game server sends, read from its frames, and the typed messages the dispatcher
	/// makes of a payload.
	/// </summary>
	public class NetworkMessageTests
	{
		/// <summary>
		/// Writes the start byte, the ushort type, the uint payload length (claimedLength can
		/// override it), twelve zero bytes and then the payload, all in the machine's byte order.
		/// </summary>
		static byte[] Frame(ushort type, byte[] payload, int? claimedLength = null, byte start = NetworkMessage.k_HeadStartByte)
		{
			var frame = new List<byte> { start };
			frame.AddRange(BitConverter.GetBytes(type));
			frame.AddRange(BitConverter.GetBytes((uint)(claimedLength ?? payload.Length)));
			frame.AddRange(new byte[12]);
			frame.AddRange(payload);
			return frame.ToArray();
		}

		/// <summary>
		/// Wraps the UTF-8 text between the leading byte 6 and a terminating zero byte, which is
		/// the payload form the parsers here accept.
		/// </summary>
		static byte[] Text(string text)
		{
			var payload = new List<byte> { 6 };
			payload.AddRange(Encoding.UTF8.GetBytes(text));
			payload.Add(0);
			return payload.ToArray();
		}

		[Fact]
		public void AFrameIsReadAfterItsHeaderAndABrokenFrameIsRefused()
		{
			var frame = Frame(3, Text("{\"time_sec\":1700,\"name\":\"é\"}"));
			// The buffer is 8 bytes longer than the frame, and only frame.Length is passed, so the
			// parse must go by the count it is given and ignore the spare bytes.
			var read = new byte[frame.Length + 8];
			frame.CopyTo(read, 0);
			var json = GameSocket.ParseIncomingJson(read, frame.Length);
			Assert.Equal(1700, (int)json["time_sec"]);
			Assert.Equal("é", (string)json["name"]);

			// A count one byte short of the header throws, even though the buffer holds the whole
			// frame.
			Assert.ThrowsAny<Exception>(() => GameSocket.ParseIncomingJson(frame, NetworkMessage.k_HeadSize - 1));
			var wrongStart = Frame(3, Text("{}"), start: 0);
			Assert.ThrowsAny<Exception>(() => GameSocket.ParseIncomingJson(wrongStart, wrongStart.Length));
			// The frame's payload is only 4 bytes (lead, '{', '}', zero), but its header claims
			// 40.
			var cut = Frame(3, Text("{}"), claimedLength: 40);
			Assert.ThrowsAny<Exception>(() => GameSocket.ParseIncomingJson(cut, cut.Length));
			// The leading byte here is not the text one, so there is no JSON to read.
			var noText = Frame(3, new byte[] { 8, 1, 2 });
			Assert.ThrowsAny<Exception>(() => GameSocket.ParseIncomingJson(noText, noText.Length));
		}

		[Fact]
		public void ANamedMessageCarriesItsParametersAsOneJsonPayload()
		{
			var received = new NetworkMessage();
			var payload = Text("{\"level\":12,\"success\":true,\"body\":{\"slot\":2},\"msg\":\"late\"}");
			Assert.True(received.DeserializePayload(new NetworkByteStream(payload, payload.Length)));
			Assert.Equal(12, (int)received.GetParam("level"));
			Assert.True((bool)received.GetParam("success"));
			Assert.Equal(2, (int)((JToken)received.GetParam("body"))["slot"]);
			Assert.Equal("late", (string)received.GetParam("msg"));
			// A parameter the payload does not contain reads as null rather than throwing.
			Assert.Null(received.GetParam("error"));

			var answer = new NetworkMessage(received.Index);
			// The JSON token is nested as data.question, as the check of data.question.slot below
			// shows.
			answer.SetParamJson("data", "question", (JToken)received.GetParam("body"));
			answer.SetParamInt("user", 0);
			Assert.Equal(0, (int)answer.GetParam("user"));
			Assert.Equal(2, (int)answer.GetParam("data")["question"]["slot"]);
		}

		[Fact]
		public void ATypedMessageTakesItsValueFromTheJsonPayload()
		{
			// Created through its parameterless constructor, which does not have to be public.
			var config = (MessageStringParam)Activator.CreateInstance(typeof(MessageStringParam), nonPublic: true);
			var payload = Text("\"https://config/3\"");
			Assert.True(config.DeserializePayload(new NetworkByteStream(payload, payload.Length)));
			Assert.Equal("https://config/3", config.Value);

			var data = (MessageJsonParam)Activator.CreateInstance(typeof(MessageJsonParam), nonPublic: true);
			payload = Text("{\"lives\":[1,2]}");
			Assert.True(data.DeserializePayload(new NetworkByteStream(payload, payload.Length)));
			Assert.Equal(2, (int)data.Value["lives"][1]);

			var count = (MessageIntParam)Activator.CreateInstance(typeof(MessageIntParam), nonPublic: true);
			payload = new byte[] { 8, 0, 0, 0, 0, 0, 0, 0, 7 };
			// Unlike ParseIncomingJson, a payload it can't read makes DeserializePayload return
			// false rather than throw.
			Assert.False(count.DeserializePayload(new NetworkByteStream(payload, payload.Length)));
		}
	}
}
