using System;
using Ixtarex.Engine;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Collections.Generic;

#if I2_SERVER
namespace Game.Online {
    [Component("Online/Mattermost Client")]
    public class MattermostClientComponent : Component {

        public class Communicator:IDisposable {

            private HttpClient client;
            private string webHook;
            private string userName;

            public Communicator(string webHook,string defaultUserName) {
                client = new HttpClient();
                this.webHook = webHook;
                this.userName = defaultUserName;
            }

            public void Dispose() {
                client?.Dispose();
            }

            public async Task SendMessageAsync(string text) {
                await SendMessageAsync(userName, text, null, null);
            }

            public async Task SendMessageAsync(string text, Attachment[] attachments){
                await SendMessageAsync(userName, text, null, attachments);
            }

            public async Task SendMessageAsync(string text, string channel,Attachment[] attachments)
            {
                await SendMessageAsync(userName, text, channel, attachments);
            }

            public async Task SendMessageAsync(string username, string text, string channel, Attachment[] attachments)
            {
                Payload payload = new Payload();
                payload.Text = text;
                payload.Username = username;
                payload.Channel = channel;
                
                if(attachments!=null && attachments.Length>0)
                    payload.Attachments = new List<Attachment>(attachments);

                string data=JsonConvert.SerializeObject(payload);
                var content = new StringContent(data, System.Text.Encoding.Default, "application/json");
                HttpResponseMessage val = await client.PostAsync(webHook, content);
                val.EnsureSuccessStatusCode();
            }
        }

        public string WebHook { get; set; }

        public string UserName { get; set; }

        private Communicator client;

        public override void OnActivate()
        {
            if(!Application.IsServerCode) {
                Destroy();
                return;
            }

            client = new Communicator(WebHook, UserName);
        }

        public override void OnDeactivate()
        {
            client?.Dispose();
        }

        public async Task SendMessageAsync(string text, Attachment[] attachments)
        {
            await client.SendMessageAsync(text, attachments);
        }

        public async Task SendMessageAsync(string username, string text, Attachment[] attachments)
        {
            await client.SendMessageAsync(username, text, null, attachments);
        }
    }
}
#endif
