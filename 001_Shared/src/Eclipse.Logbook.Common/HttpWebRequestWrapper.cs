using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// Thin wrapper over HttpWebRequest. Every member is virtual, so a subclass can replace any
    /// single call.
    /// </summary>
    public class HttpWebRequestWrapper
    {
        public HttpWebRequestWrapper(string url)
        {
            Uri = new System.Uri(url);
            // Create returns a WebRequest, and the cast yields null for schemes that don't produce
            // an HttpWebRequest; every later member then throws. An invalid or relative url makes
            // the Uri constructor throw before this line.
            Request = System.Net.HttpWebRequest.Create(Uri) as System.Net.HttpWebRequest;
        }

        /// <summary>
        /// Does nothing in this class.
        /// </summary>
        public virtual void SetAllowWriteStreamBuffering()
        {
            return;
        }
        
        public virtual void SetAccept(string accept)
        {
            Request.Accept = accept;
        }

        public virtual void SetContentType(string contentType)
        {
            Request.ContentType = contentType;
        }

        public virtual void BeginGetRequestStream(AsyncCallback callback)
        {
            Request.BeginGetRequestStream(callback, null);
        }

        public virtual Stream EndGetRequestStream(IAsyncResult callback)
        {
            return Request.EndGetRequestStream(callback);
        }

        public virtual IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            return Request.BeginGetResponse(callback, state);
        }

        public virtual WebResponse EndGetResponse(IAsyncResult callback)
        {
            return Request.EndGetResponse(callback);
        }

        /// <summary>
        /// Replaces the whole Cookie header rather than merging into it. Each pair gets a $Path="/"
        /// attribute, so {a:1} becomes: a=1; $Path="/"; . An empty dictionary sets an empty header.
        /// </summary>
        public virtual void SetCookies(Dictionary<string, string> cookies)
        {
            StringBuilder cookieBob = new StringBuilder();
            foreach (string key in cookies.Keys)
            {
                cookieBob.Append(key);
                cookieBob.Append("=");
                cookieBob.Append(cookies[key]);
                cookieBob.Append("; ");
                cookieBob.Append("$Path=" + '"' + "/" + '"' + "; ");
            }

            Request.Headers["Cookie"] = cookieBob.ToString();
        }

        public virtual void SetMethod(string method)
        {
            // "post" becomes "POST".
            Request.Method = method.ToUpper();
        }

        public virtual void Abort()
        {
            Request.Abort();
        }

        private Uri Uri {get; set;}
        private System.Net.HttpWebRequest Request {get; set;}
    }
}
