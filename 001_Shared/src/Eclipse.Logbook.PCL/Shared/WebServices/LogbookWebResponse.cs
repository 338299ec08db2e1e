/*
 * Result wrapper for LogbookWebRequest: either a parsed Result with status OK or, through the
 * two-argument constructor, an error message with HasError set.
 */
using System.Net;

namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookWebResponse<T>
    {
        public LogbookWebResponse()
        {
            ErrorMessage = string.Empty;
        }

        public LogbookWebResponse(string errorMessage, HttpStatusCode statusCode)
        {
            ErrorMessage    = errorMessage;
            StatusCode      = statusCode;
            HasError        = true;
        }

        /// <summary>
        /// Casts the argument to T, so a mismatched type, or a null when T is a value type, throws.
        /// </summary>
        public LogbookWebResponse(object response)
        {
            ErrorMessage = string.Empty;
            Result = (T)response;
            StatusCode = HttpStatusCode.OK;
        }

        public bool HasError { get; set; }

        public string ErrorMessage { get; set; }


        public HttpStatusCode StatusCode { get; set; }

        public T Result { get; set; }
    }
}
