/*
 * Turns the callback-based HttpWebRequest API into blocking calls. DownloadFile and Post create
 * the shared allDone event, start an asynchronous step and wait on it. RespCallback streams the
 * response into a RequestHandler in 1024-byte reads and sets allDone when it finishes or fails;
 * for a POST, RequestCallback first writes the form body and then chains into RespCallback.
 * Because allDone is a single field, calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Net.Http;

namespace Ixtarex.Util
{
    public class MoreWebClient
    {
        const int BUFFER_SIZE = 1024;

        private ManualResetEvent allDone;

        public class Parameters : Dictionary<String, String>
        {
            public Parameters() : base() { }
            public Parameters(Dictionary<string, string> dict) : base(dict) { }

            public String EncodedString
            {
                get
                {
                    // Each key and value is percent-encoded and the pairs are joined with "&" in
                    // the dictionary's enumeration order: {"a":"1 2","b":"x&y"} gives
                    // "a=1%202&b=x%26y".
                    return String.Join("&", this
                        .Select(x => $"{Uri.EscapeDataString(x.Key)}={Uri.EscapeDataString(x.Value)}"));
                }
            }
        }

        public class RequestCancelledException : Exception
        {
            public RequestCancelledException() : base(){}
            public RequestCancelledException(string message) : base(message){}
            public RequestCancelledException(string message, Exception inner) : base(message, inner){}
        }

        public MoreWebClient()
        {

        }

        /// FileDownload
        async private void RespCallback(IAsyncResult asynchronousResult)
        {
            var requestHandler = (RequestHandler)asynchronousResult.AsyncState;

            try
            {
                var response = (HttpWebResponse)requestHandler.Request.EndGetResponse(asynchronousResult);
                using (var responseStream = response.GetResponseStream())
                {
                    requestHandler.RequestStarted(response);

                    var responseBuffer = new byte[BUFFER_SIZE];
                    // The loop stops on cancellation, on a zero-byte read (the end of the body),
                    // or on a read error. Each way falls through to RequestEnded, so a failed read
                    // is logged but not stored in the handler's Exception.
                    while (requestHandler.CancellationToken.IsCancellationRequested == false)
                    {
                        try
                        {
                            var bytesRead = await responseStream.ReadAsync(responseBuffer, 0, responseBuffer.Length, requestHandler.CancellationToken.Token);
                            if (bytesRead == 0)
                                break;

                            // The same buffer is passed every time and reused by the next read, so
                            // handlers must use the bytes before returning.
                            requestHandler.DataReceived(bytesRead, responseBuffer);
                        }
                        catch (Exception e)
                        {
                            Logging.LogException(LOG_CHANNEL.COMMON, e);
                            break;
                        }
                    }
                    requestHandler.RequestEnded();
                }
            }
            catch (Exception e)
            {
                Logging.LogException(LOG_CHANNEL.COMMON, e);
                // Setting Exception makes the handler run ExceptionReceived.
                requestHandler.Exception = e;
            }
            finally
            {
                // Set in every case, so the thread blocked in DownloadFile or Post wakes even
                // after a failure.
                this.allDone.Set();
            }
        }

        public void DownloadFile(FileRequestHandler downloadedFile)
        {
            // Create a web request variable set to null.
            WebRequest wrGETURL = null;
            HttpWebRequest myHttpWebRequest = null;

            // Create a variable response set to null.
            HttpWebResponse response = null;

            try
            {
                // Re-runs Init with the handler's own values so that the local directory exists
                // before any data arrives.
                downloadedFile.Init( downloadedFile.RemotePath, downloadedFile.LocalPath, downloadedFile.RelPath);

                wrGETURL = WebRequest.Create(downloadedFile.RemotePath);
                downloadedFile.Request = (HttpWebRequest)wrGETURL;
                // This synchronous request must succeed with status 200 before the asynchronous
                // read below starts.
                response = wrGETURL.GetResponse() as HttpWebResponse;

                // Statuses that make GetResponse throw go to the catch below, which logs and
                // sets the handler's Exception.
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    downloadedFile.Exception = new Exception("Error Downloading File "+ downloadedFile.RemotePath + " Status Code = "+response.StatusCode);
                    return;
                }

                downloadedFile.OnDownloadStart();

                myHttpWebRequest = (HttpWebRequest)wrGETURL;

                // Assign the allDone event to the main thread
                this.allDone = new ManualResetEvent(false);

                // Begin the asynchronous operation
                IAsyncResult getResponseResult =
                myHttpWebRequest.BeginGetResponse(new AsyncCallback(RespCallback), downloadedFile);

                // Blocks until RespCallback sets allDone, after the body has been read or the
                // request has failed.
                this.allDone.WaitOne();
                // At this point the response has come back , and the attributes are set
                downloadedFile.OnDownloadEnd();
            }
            catch (Exception ex)
            {
                Logging.LogException(LOG_CHANNEL.COMMON, ex);
                downloadedFile.Exception = ex;
            }
            finally
            {
                // Closes only the response of the synchronous GetResponse above.
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Sends the handler's Parameters as a form to its Request's address, and blocks the
        /// calling thread until the reply has been read into the handler or the request failed.
        /// </summary>
        public void Post(POSTRequestHandler requestHandler)
        {
            var myHttpWebRequest = requestHandler.Request;
            myHttpWebRequest.Method = "POST";
            myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";

            this.allDone = new ManualResetEvent(false);
            // RequestCallback continues on another thread. allDone is set by RespCallback after
            // the reply is read, or by RequestCallback if writing the body fails.
            myHttpWebRequest.BeginGetRequestStream(new AsyncCallback(RequestCallback), requestHandler);
            this.allDone.WaitOne();
        }

        /// POST
        async private void RequestCallback(IAsyncResult asynchronousResult)
        {
            var requestHandler = (POSTRequestHandler)asynchronousResult.AsyncState;
            var myHttpWebRequest = requestHandler.Request;

            try
            {
                var requestStream = myHttpWebRequest.EndGetRequestStream(asynchronousResult);
                // RequestData rebuilds the body from Parameters on each access. Cancelling the
                // handler's token stops the write and goes to the catch.
                await requestStream.WriteAsync(requestHandler.RequestData, 0, requestHandler.RequestData.Length, requestHandler.CancellationToken.Token);
                requestStream.Close();

                // Success leaves allDone unset here; RespCallback sets it once the response is
                // handled.
                var response = myHttpWebRequest.BeginGetResponse(new AsyncCallback(RespCallback), requestHandler);
            }
            catch (Exception e)
            {
                Logging.LogException(LOG_CHANNEL.COMMON, e);
                requestHandler.Exception = e;
                // allDone must be set here because no RespCallback will run to release Post.
                this.allDone.Set();
            }
        }
    }
}
