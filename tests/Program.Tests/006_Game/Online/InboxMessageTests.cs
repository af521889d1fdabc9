/*
 * Reads server inbox JSON through InboxMessageConverter, which chooses each entry's class from the
 * fields it carries, and round-trips a saved inbox to check that each kind's own fields survive
 * saving and loading.
 */
using System.Collections.Generic;
using Game.SaveData;
using Game.Utils.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// Inbox messages from the server are read as the kind their fields show.
	/// </summary>
	public class InboxMessageTests
	{
		/// <summary>
		/// Three entries of three kinds and a null entry pass through one converter in a single
		/// call.
		/// </summary>
		[Fact]
		public void EachMessageIsReadAsItsKindWithItsFields()
		{
			// m1 has only plain text fields, m2 has gifts and m3 has dataCenterName, which is what
			// each entry's class is chosen from.
			const string inbox =
				"[{\"id\":\"m1\",\"message\":\"hello\",\"created\":7}," +
				"{\"id\":\"m2\",\"gifts\":{\"coins\":50}}," +
				"{\"id\":\"m3\",\"dataCenterName\":\"eu\",\"action\":1},null]";

			var messages = JsonConvert.DeserializeObject<List<InboxMessage>>(inbox, new InboxMessageConverter());

			// The exact type is compared here, because IsType on a subclass would also pass.
			Assert.Equal(typeof(InboxMessage), messages[0].GetType());
			Assert.Equal(("m1", "hello", 7L), (messages[0].id, messages[0].message, messages[0].created));
			Assert.False(messages[0].Immediate);
			Assert.Equal(50, Assert.IsType<TunaInboxMessage>(messages[1]).gifts["coins"]);
			var switchMessage = Assert.IsType<DataCenterMessage>(messages[2]);
			// The numeric action 1 is read as the Reset member of the enum.
			Assert.Equal(("m3", "eu", DataCenterMessage.DataCenterMessageAction.Reset), (switchMessage.id, switchMessage.dataCenterName, switchMessage.action));
			Assert.True(switchMessage.Immediate);
			// A JSON null in the list stays null and is not made into an empty message.
			Assert.Null(messages[3]);
		}
	
		[Fact]
		public void SavedInboxKeepsEachMessageKind()
		{
			const string saved =
				"{\"user\":[{\"id\":\"m2\",\"gifts\":{\"coins\":50}}]," +
				"\"system\":[{\"id\":\"m3\",\"dataCenterName\":\"eu\"}]}";

			// No converter is passed here, yet the user and system lists still write back the
			// gifts and dataCenterName of their subtypes after a save and reload.
			var written = JObject.Parse(JsonConvert.SerializeObject(JsonConvert.DeserializeObject<InboxSaveData>(saved)));

			Assert.Equal(50, (long)written["user"][0]["gifts"]["coins"]);
			Assert.Equal("eu", (string)written["system"][0]["dataCenterName"]);
		}
	}
}
