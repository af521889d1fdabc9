/*
 * Sends log entries as JSON documents to an Elasticsearch-style HTTP endpoint, one POST per entry
 * to "<index>/_doc", where the index name is IndexFormat filled with the current UTC time. Each
 * document is built from DefaultFields, then the caller's fields, then timestamp and message.
 * Index returns the raw response, while TryIndex skips sending for some base addresses and reports
 * only whether the status was a success.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
    public class ElasticsearchLogger : IDisposable
    {
        private HttpClient client;
        public string IndexFormat { get; private set; }
        public JObject DefaultFields { get; private set; }

        public ElasticsearchLogger(Uri address, string indexFormat, JObject defaultFields = null)
        {
            this.client = new HttpClient();
            // A request that takes longer than one second is cancelled, and PostAsync then throws
            // instead of returning a response, in both Index and TryIndex.
            this.client.Timeout = TimeSpan.FromMilliseconds(1000);
            this.IndexFormat = indexFormat;
            this.DefaultFields = defaultFields;
            this.client.BaseAddress = address;
        }

        public void Dispose()
        {
            this.client.Dispose();
        }

        public async Task<HttpResponseMessage> Index(string message, JObject fields)
        {
            // IndexFormat is a composite format with the time as argument 0, so
            // "logs-{0:yyyy.MM.dd}" gives one index per UTC day.
            var index = String.Format(IndexFormat, DateTime.UtcNow);
            var url = $"{index}/_doc";
            var content = new JObject();
            // Defaults are merged first so that the caller's fields, merged next, replace them on
            // equal keys; arrays are merged element by element at equal positions.
            if (this.DefaultFields != null)
                content.Merge(this.DefaultFields, new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Merge
                });
            if (fields != null)
                content.Merge(fields, new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Merge
                });
            // JObject.Add throws if the key already exists, so neither DefaultFields nor fields
            // may carry a "timestamp" or "message" key.
            content.Add("timestamp", DateTime.UtcNow);
            content.Add("message", message);
            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            mediaType.CharSet = "utf-8";
            return await this.client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, mediaType.MediaType));
        }

        public async Task<bool> TryIndex(string message, JObject fields)
        {
            // Returns false without sending when the base address is empty or equals this exact
            // address; errors and timeouts during the POST still throw.
            if (String.IsNullOrEmpty(this.client.BaseAddress.AbsoluteUri) == true || this.client.BaseAddress.AbsoluteUri == "http://not.applicable/")
                return false;

            var index = String.Format(IndexFormat, DateTime.UtcNow);
            var url = $"{index}/_doc";
            var content = new JObject();
            if (this.DefaultFields != null)
                content.Merge(this.DefaultFields, new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Merge
                });
            if (fields != null)
                content.Merge(fields, new JsonMergeSettings
                {
                    MergeArrayHandling = MergeArrayHandling.Merge
                });
            content.Add("timestamp", DateTime.UtcNow);
            content.Add("message", message);
            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            mediaType.CharSet = "utf-8";
            var http = this.client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, mediaType.MediaType));
            var responseMessage = await http;
            return responseMessage.IsSuccessStatusCode;
        }
    }
}
