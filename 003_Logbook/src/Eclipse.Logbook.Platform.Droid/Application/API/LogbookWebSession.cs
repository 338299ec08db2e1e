/*
 * Posts JSON requests to the server's api routes and wraps each one in a Promise whose result is
 * the server's reply or a fixed fallback. Every failure goes through OnError, which logs it and
 * raises Error, so callers get the fallback value and subscribers get the exception. BaseUrl is
 * read on each call, so setting it redirects every later request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.Application.API
{
    /// <summary>
    /// The app's session with the logbook web server: data under {BaseUrl}data/{Entity} (LogbookWebSession.Models.cs),
    /// the calls below under {BaseUrl}api/, JSON both ways.
    /// </summary>
    public static partial class LogbookWebSession
    {
        private const string logTag = "web";

        private static string baseUrl;

        public static string BaseUrl
        {
            // The URL is read from MachineSettings on first use and then cached; setting it to
            // null makes the next read load it again.
            get { return baseUrl ?? (baseUrl = MachineSettings.ServerUrl); }
            set { baseUrl = value; }
        }

        public static bool IsAuthenticated { get; private set; }

        public static event Action<Exception> Error;

        public static Promise<bool> LoginAsDeviceAsync()
        {
            // Uses the serial number stored under Current, or an empty string if none is stored; a
            // failure gives false.
            return Call("login/device", new { SerialNumber = LogbookDatabase.Get<string>("Current", "SerialNumber", "") }, false);
        }

        public static Promise<bool> IsDeviceInstalledAsync(string serialNumber)
        {
            return Call("devices/installed", new { SerialNumber = serialNumber }, false);
        }

        public static Promise<string> RequestEldVerifyCommand(string serialNumber, string pin, string truckNumber)
        {
            return Call("eld/verify", new { SerialNumber = serialNumber, PIN = pin, TruckNumber = truckNumber }, "");
        }

        public static Promise<string> RequestEldConfigCommand(string serialNumber, string pin, string ssid, string busType)
        {
            return Call("eld/config", new { SerialNumber = serialNumber, PIN = pin, Ssid = ssid, BusType = busType }, "");
        }

        public static Promise<string> RequestEldFlashCommand(string serialNumber, string pin)
        {
            return Call("eld/flash", new { SerialNumber = serialNumber, PIN = pin }, "");
        }

        public static Promise<string> RequestEldDetachCommand(string serialNumber, string pin)
        {
            return Call("eld/detach", new { SerialNumber = serialNumber, PIN = pin }, "");
        }

        public static Promise<FluxSubmitReceipt> ParseFlux(string flux)
        {
            return Call<FluxSubmitReceipt>("flux", new { Flux = flux }, null);
        }

        public static void UploadFile(string remotePath, byte[] content)
        {
            // Runs the upload at once instead of returning a promise. Content is sent as Base64,
            // so 3 bytes become 4 characters, and a failure shows up only through Error.
            Call<string>("files", new { Path = remotePath, Content = Convert.ToBase64String(content) }, null).Execute();
        }

        /// <summary>
        /// POSTs the request to {BaseUrl}api/{route}; a failure raises Error and gives the fallback.
        /// </summary>
        private static Promise<T> Call<T>(string route, object request, T fallback)
        {
            return new Promise<T>(signal =>
            {
                try
                {
                    // Each call uses a new client, and the route is appended to {BaseUrl}api/, so
                    // "eld/flash" posts to {BaseUrl}api/eld/flash.
                    signal.Set(new LogbookWebClient().Post<T>(BaseUrl + "api/" + route, request));
                }
                catch (Exception ex)
                {
                    OnError(ex);
                    // Exceptions from the post are caught, and the promise resolves to the
                    // fallback the caller chose: false, null or an empty string.
                    signal.Set(fallback);
                }
            });
        }

        private static void OnError(Exception ex)
        {
            AppHelperBase.Logger.Error(logTag, ex.Message);
            // With no subscriber, a failure is only logged.
            if (Error != null)
            {
                Error(ex);
            }
        }
    }
}

namespace Eclipse.Logbook
{
    public static class QueryablePromiseExtensions
    {
        public static Promise<List<T>> ToListAsync<T>(this IQueryable<T> query)
        {
            // The query, and so any server request behind it, runs inside the promise's work
            // delegate.
            return new Promise<List<T>>(signal => signal.Set(query.ToList()));
        }
    }
}
