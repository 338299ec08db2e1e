/*
 * Checks whether a JSON reply starts with a failure result and keeps its Message in the static
 * ErrorMessage, or sets ErrorMessage to "" otherwise. Each call overwrites the shared value, so it
 * must be read before the next IsError call.
 */
using System;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Core
{
  public class JsonStatus
  {
    public static bool IsError(string jsonString)
    {
      // The match is on the exact leading text, so whitespace or a different key order means the
      // reply is not treated as an error.
      var isError = jsonString.StartsWith("{\"Result\":\"Failure\"");
      if (isError)
      {
        ErrorMessage = JsonConvert.DeserializeObject<JsonError>(jsonString).Message;
        return isError;
      }
      ErrorMessage = "";
      return isError;
    }

    public static string ErrorMessage { get; private set; }

    private class JsonError
    {
      public string Status { get; set; }
      public string Message { get; set; }
    }
  }

}
