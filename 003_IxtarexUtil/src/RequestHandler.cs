/*
 * Base handler that MoreWebClient feeds. RequestStarted keeps the response and resets a UTF-8 text
 * buffer, DataReceived appends each chunk, and RequestEnded or setting Exception closes the
 * response. Subclasses override these steps. Response is readable only after RequestStarted has
 * run.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace Ixtarex.Util
{
    public class RequestHandler
    {
        CancellationTokenSource cancellationToken;
        HttpWebRequest request;

        Exception exception;

        public CancellationTokenSource CancellationToken { get { return this.cancellationToken; } protected set { this.cancellationToken = value; } }
        public HttpWebRequest Request { get { return this.request; } set { this.request = value; } }

        StringBuilder responseBuilder;
        Decoder decoder;
        HttpWebResponse response;
        public string Response { get { return this.responseBuilder.ToString(); } }
        /// <summary>
        /// Setting a value, even null, runs ExceptionReceived at once.
        /// </summary>
        public Exception Exception { set { this.exception = value; ExceptionReceived(); } }

        public RequestHandler(CancellationTokenSource cancellationToken = null)
        {
            // With no source given, a new one is made, so Cancel then stops only requests that use
            // this handler.
            this.cancellationToken = cancellationToken ?? new CancellationTokenSource();
        }

        public void Cancel()
        {
            this.cancellationToken.Cancel();
        }

        public virtual void RequestStarted(HttpWebResponse response)
        {
            this.response = response;
            this.responseBuilder = new StringBuilder();
            // A fresh decoder for each request keeps the bytes of one response from joining the
            // next.
            this.decoder = Encoding.UTF8.GetDecoder();
        }

        public virtual void DataReceived(int bytesRead, byte[] data)
        {
            // The decoder keeps a character cut between two reads until its last bytes come.
            var chars = new char[this.decoder.GetCharCount(data, 0, bytesRead)];
            this.responseBuilder.Append(chars, 0, this.decoder.GetChars(data, 0, bytesRead, chars, 0));
        }

        protected virtual void ExceptionReceived()
        {
            CloseStream();
        }

        public virtual void RequestEnded()
        {
            CloseStream();
        }

        protected void CloseStream()
        {
            // The response is null before RequestStarted, so closing then does nothing.
            this.response?.Close();
        }
    }
}
