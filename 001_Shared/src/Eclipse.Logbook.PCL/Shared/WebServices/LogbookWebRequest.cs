/*
 * Sends an HTTP request to a fixed service address plus a route and turns the reply into a typed
 * LogbookWebResponse. The reply is either raw text when R is string or JSON deserialized into R.
 * Get is the blocking path: it builds a new HttpWebRequest on each attempt, writes Data as a
 * form-encoded body for POST, waits up to the settings timeout at each stage and tries again after
 * exceptions or error responses. GetErrorMessage and GetStatusCode turn failures, including those
 * wrapped by tasks, into a message and status code. AsyncGet is a separate callback path with a
 * single attempt that finishes in OnResponse.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading.Tasks;

namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookWebRequest<R>
    {
        public LogbookWebRequest(string route) :
            this(route, false)
        {
        }

        /// <summary>
        /// postRequest only chooses the HTTP verb, and the route is appended to the base address
        /// verbatim with no encoding.
        /// </summary>
        public LogbookWebRequest(string route, bool postRequest)
        {
            Url = "https://hos-service.example/service/" + route;
            Method = (postRequest ? "POST" : "GET");
        }

        public LogbookWebResponse<R> Get()
        {
            return Get(null);
        }

        /// <summary>
        /// A null settings object is replaced by defaults. Returns the first response without an
        /// error, and when every attempt fails it returns a response built from the last error
        /// message and status code instead of throwing.
        /// </summary>
        public LogbookWebResponse<R> Get(WebRequestSettings settings)
        {
            if(settings == null)
            {
                settings = new WebRequestSettings();
            }
            int retryCount = 0;
            HttpStatusCode statusCode = HttpStatusCode.OK;
            Exception lastException = null;

            // The first test makes the loop run at least once, even when RetryAttempts is zero or
            // negative.
            while(retryCount == 0 || retryCount < settings.RetryAttempts)
            {
                try
                {
                    // A new request is created on every pass because an HttpWebRequest cannot be
                    // sent twice.
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Url + GetQueryString());
                    request.Method = Method;
                    if (Method == "POST")
                    {
                        request.ContentType = "application/x-www-form-urlencoded";

                        // The body is written inside the continuation, and disposing the
                        // StreamWriter closes the request stream, which must happen before the
                        // response is requested.
                        Task requestStreamTask = Task.Factory.FromAsync<Stream>(request.BeginGetRequestStream, request.EndGetRequestStream, null)
                            .ContinueWith(stream =>
                            {
                                using (StreamWriter sw = new StreamWriter(stream.Result))
                                {
                                    sw.Write(Data);
                                }
                            });

                        // Waiting here makes sure the body is fully written before
                        // BeginGetResponse is called. On timeout the request is aborted, and the
                        // thrown exception is caught below as a failed attempt.
                        if(!requestStreamTask.Wait(settings.Timeout))
                        {
                            request.Abort();
                            throw new Exception("Request timeout exceeded.");
                        }
                    }

                    Task<LogbookWebResponse<R>> task = Task.Factory.FromAsync<WebResponse>(
                            request.BeginGetResponse, request.EndGetResponse, null)
                        .ContinueWith<LogbookWebResponse<R>>(response =>
                        {
                            // Exceptions in this continuation, such as a WebException for a 4xx or
                            // 5xx reply surfacing through response.Result, become an error
                            // response instead of faulting the task.
                            try
                            {
                                using (HttpWebResponse httpResponse = response.Result as HttpWebResponse)
                                {
                                    using (StreamReader readStream = new StreamReader(httpResponse.GetResponseStream()))
                                    {
                                        string result = readStream.ReadToEnd();

                                        HttpStatusCode status = ((HttpWebResponse)response.Result).StatusCode;
                                        // A non-OK status is returned with the body text as its
                                        // message.
                                        if (status != HttpStatusCode.OK)
                                        {
                                            return new LogbookWebResponse<R>(result, status);
                                        }
                                        else if (typeof(R) == typeof(string) || status != HttpStatusCode.OK)
                                        {
                                            return new LogbookWebResponse<R>(result)
                                            {
                                                StatusCode = status
                                            };
                                        }
                                        else
                                        {
                                            // For any other R the body is parsed as JSON into R,
                                            // and a parse failure lands in the catch below.
                                            LogbookWebResponse<R> blob = new LogbookWebResponse<R>(JsonConvert.DeserializeObject<R>(result, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));
                                            blob.StatusCode = status;
                                            return blob;
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                return new LogbookWebResponse<R>(GetErrorMessage(ex), GetStatusCode(ex));
                            }
                        });

                    // If the wait runs out, the request is aborted and the exception is handled
                    // like any other failed attempt.
                    if (!task.Wait(settings.Timeout))
                    {
                        request.Abort();
                        throw new Exception("Request timeout exceeded.");
                    }

                    // The continuation catches its own exceptions, so reading Result gives a
                    // response object for HTTP errors rather than throwing.
                    LogbookWebResponse<R> webResponse = task.Result;

                    // An error response is recorded as the latest failure so that, once attempts
                    // run out, the final return reports its message and status code.
                    if(webResponse.HasError)
                    {
                        retryCount++;
                        statusCode = webResponse.StatusCode;
                        lastException = new Exception(webResponse.ErrorMessage);
                        continue;
                    }

                    return webResponse;
                }
                catch(Exception exception)
                {
                    // Exceptions from creating the request, writing the body or a timeout are
                    // recorded the same way and lead to another attempt.
                    statusCode = GetStatusCode(exception);
                    lastException = exception;
                    continue;
                }
                finally
                {
                    retryCount++;
                }
            }

            // Reached only after every pass failed, and each failing pass sets lastException, so
            // it is not null here.
            return new LogbookWebResponse<R>(lastException.Message, statusCode);
        }

        /// <summary>
        /// Wait and Result wrap failures in AggregateException, so the inner exception is examined
        /// recursively. For a WebException that carries a server response, the response body is
        /// used as the message.
        /// </summary>
        private string GetErrorMessage(Exception ex)
        {
            if(ex is AggregateException)
            {
                return GetErrorMessage(ex.InnerException);
            }

            if(ex is WebException)
            {
                WebException webException = ex as WebException;
                if(webException.Response == null)
                {
                    return webException.Message;
                }

                return new StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
            }

            return ex.Message;
        }

        /// <summary>
        /// Unwraps AggregateException the same way as GetErrorMessage. It uses the server's status
        /// code when a WebException has a response and otherwise reports ServiceUnavailable, for
        /// example when no connection could be made.
        /// </summary>
        private HttpStatusCode GetStatusCode(Exception ex)
        {
            if (ex is AggregateException)
            {
                return GetStatusCode(ex.InnerException);
            }

            if (ex is WebException)
            {
                WebException webException = ex as WebException;
                if (((HttpWebResponse)webException.Response) == null)
                {
                    return HttpStatusCode.ServiceUnavailable;
                }

                return ((HttpWebResponse)webException.Response).StatusCode;                
            }

            return HttpStatusCode.ServiceUnavailable;
        }

        /// <summary>
        /// Carries the request and the caller's callback through BeginGetResponse so that
        /// OnResponse can finish the call.
        /// </summary>
        internal class AsyncRequestState
        {
            public HttpWebRequest Request { get; set; }

            public Action<R> Callback { get; set; }
        }

        /// <summary>
        /// Retrieve a piece of data from a resource on a server.
        /// </summary>
        public void AsyncGet(Action<R> onResponse)
        {
            // The request is sent once, without Data, a timeout or a retry.
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(Url + GetQueryString());
            request.Method = Method;
            request.BeginGetResponse(OnResponse,
                new LogbookWebRequest<R>.AsyncRequestState()
                {
                    Callback = onResponse,
                    Request = request
                });
        }

        /// <summary>
        /// Server has responsed.
        /// </summary>
        private void OnResponse(IAsyncResult result)
        {
            // Runs when the response completes, on whatever thread the asynchronous call uses, so
            // the callback may not run on the caller's thread.
            LogbookWebRequest<R>.AsyncRequestState state =
                result.AsyncState as LogbookWebRequest<R>.AsyncRequestState;
            if (state != null)
            {
                // Any failure, including HTTP errors and malformed JSON, leaves entity as
                // default(R), so a null or zero value is the callback's only sign that something
                // failed.
                R entity = default(R);
                try
                {
                    using (WebResponse response = state.Request.EndGetResponse(result))
                    {
                        using (var readStream = new StreamReader(response.GetResponseStream()))
                        {
                            // The body is always parsed as JSON here, even when R is string,
                            // unlike in Get.
                            entity = JsonConvert.DeserializeObject<R>(readStream.ReadToEnd(), new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                        }
                    }
                }
                catch (Exception)
                {
                    entity = default(R);
                }

                // Callback with our message.
                if (state.Callback != null)
                {
                    state.Callback(entity);
                }
            }
        }

        /// <summary>
        /// Returns an empty string, so every request URL is just the base address plus the route.
        /// </summary>
        private string GetQueryString()
        {
            return "";       
        }

        /// <summary>
        /// Written as the POST body in Get, and unused for GET requests.
        /// </summary>
        protected string Data { get; set; }

        private string Url { get; set; }

        private string Method { get; set; }
    }
}
