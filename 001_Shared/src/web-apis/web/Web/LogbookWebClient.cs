/*
 * Sends each request through a new HttpClient and blocks until the answer arrives. Get and Post
 * build the request, with Post encoding the entity as form fields or JSON according to the
 * settings. Send performs the request, turns every failure into a LogbookWebException, and
 * converts the body to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Eclipse.Logbook.Core.Exceptions;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// Synchronous HTTP with JSON answers (or the raw text when T is string).
    /// </summary>
    public class LogbookWebClient
    {
        /// <summary>
        /// The defaults are a 30-second timeout and JSON posts.
        /// </summary>
        public LogbookWebClient() : this(new WebClientSettings())
        {
        }

        public LogbookWebClient(WebClientSettings settings)
        {
            Settings = settings;
        }

        private WebClientSettings Settings { get; set; }

        public T Get<T>(string url)
        {
            return Send<T>(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public object Get(string url)
        {
            return Get<object>(url);
        }

        public object Post(string url, object entity)
        {
            return Post<object>(url, entity);
        }

        public T Post<T>(string url, object entity)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            if (Settings.PostAsForm)
            {
                // Each public property becomes one field by name, with its value from
                // Convert.ToString. { Cmd = "on", Id = 5 } posts Cmd=on&Id=5, and a null property
                // posts an empty value.
                var fields = entity.GetType().GetProperties().Select(p => new KeyValuePair<string, string>(p.Name, Convert.ToString(p.GetValue(entity))));
                request.Content = new FormUrlEncodedContent(fields);
            }
            else
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(entity), Encoding.UTF8, "application/json");
            }
            return Send<T>(request);
        }

        private T Send<T>(HttpRequestMessage request)
        {
            string body;
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(Settings.Timeout) })
                using (var response = client.Send(request))
                {
                    // The body is read before the status check so that an error message carries
                    // the server's text.
                    body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                        throw new LogbookWebException(request.RequestUri + " answered " + (int)response.StatusCode + ": " + body, new WebException(body, WebExceptionStatus.ProtocolError));
                }
            }
            catch (LogbookWebException)
            {
                // Rethrown as is, so the general catch below does not wrap the status error a
                // second time.
                throw;
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports its timeout as a TaskCanceledException, which is mapped here
                // to WebExceptionStatus.Timeout.
                throw new LogbookWebException("Timed out calling " + request.RequestUri, new WebException(ex.Message, ex, WebExceptionStatus.Timeout, null));
            }
            catch (Exception ex)
            {
                throw new LogbookWebException("Error calling " + request.RequestUri + ": " + ex.Message, ex);
            }

            // Callers asking for string get the raw body. Any other T is parsed as JSON, and T of
            // object yields Json.NET's JObject or JArray.
            if (typeof(T) == typeof(string))
                return (T)(object)body;
            return JsonConvert.DeserializeObject<T>(body, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
    }
}
