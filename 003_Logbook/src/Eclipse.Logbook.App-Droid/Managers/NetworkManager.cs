/*
 * A static facade over the Wi-Fi, reachability and logging services, plus two static events
 * through which callers request navigation and a progress display. One instance, created in the
 * static constructor, holds weak references to the services and looks each one up again whenever
 * its target has been collected. The routing methods decide where to send the user: straight to
 * the target model, to a Wi-Fi state model when the internet cannot be reached, or to a Scout
 * session model after adding connection parameters. Navigation only happens if something has
 * subscribed to GoToView.
 */
using System;
using OpenNETCF.IoC;
using System.Collections.Generic;
using Eclipse.Plugin;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin.Network;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Scout.SSID;
using System.Linq;
using Eclipse.Logbook.Data;
using System.Threading;

namespace Eclipse.Logbook.Application.Managers
{
    public class NetworkManager
    {
        /// <summary>
        /// This is the single instance the static constructor creates; every static member reaches
        /// the services through it.
        /// </summary>
        protected static NetworkManager me;
        private const string logbookTag = "logbook.NetworkManager";
        /// <summary>
        /// Weak references let the services be collected. Each property below resolves the service
        /// again when its cached target is gone or is of the wrong type.
        /// </summary>
        WeakReference LoggerReference;
        WeakReference WifiBossReference;
        WeakReference ReachabilityReference;

        /// <summary>
        /// Passed to the Wi-Fi state model as the host to test reachability against when the
        /// internet is required.
        /// </summary>
        const string HostForInternetTest = "www.connectivity-check.example";

        static NetworkManager()
        {
            me = new NetworkManager();
        }

        protected NetworkManager()
        {
        }

        Eclipse.Plugin.Logging.ILogger Logger
        {
            get
            {
                // The is-check fails both for a collected (null) target and for an unexpected
                // type, and either case triggers a fresh lookup.
                if (LoggerReference == null || !(LoggerReference.Target is Eclipse.Plugin.Logging.ILogger))
                {
                    LoggerReference = new WeakReference(ServiceLocator.Logger);
                }

                return LoggerReference.Target as Eclipse.Plugin.Logging.ILogger;
            }
        }

        IWifiBoss WifiBoss
        {
            get
            {
                if (WifiBossReference == null || !(WifiBossReference.Target is IWifiBoss))
                {
                    WifiBossReference = new WeakReference(RootWorkItem.Instance.Services.Get<IWifiBoss>());
                }

                return WifiBossReference.Target as IWifiBoss;
            }
        }

        IReachability Reachability
        {
            get
            {
                if (ReachabilityReference == null || !(ReachabilityReference.Target is IReachability))
                {
                    ReachabilityReference = new WeakReference(ServiceLocator.Reachability);
                }

                return ReachabilityReference.Target as IReachability;
            }
        }

        bool isDisposed = false;
        /// <summary>
        /// This only flips the flag, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                isDisposed = true;
                //no member variables need disposal at this time.
            }
        }

        /// <summary>
        /// Navigates unconditionally by raising GoToView.
        /// </summary>
        public static void Go(Type fromView, Type modelToShow, Dictionary<string, object> parameters)
        {
            OnGoToView(fromView, modelToShow, parameters);
        }

        /// <summary>
        /// Picks the destination by connectivity. If already online, or if Wi-Fi cannot be
        /// controlled, it goes straight to the target. Otherwise it may switch networks, polls for
        /// the internet, and falls back to the Wi-Fi state model.
        /// </summary>
        public static void RequireInternetThenGo(Type fromView, Type modelToShow, Dictionary<string, object> parameters)
        {
            if (me.WifiBoss.IsConnectedToInternet)
            {
                OnGoToView(fromView, modelToShow, parameters);
                return;
            }

            if (!me.WifiBoss.CanControlWifi)
            {
                //go anyway, set up to try to connect first and try later...
                OnGoToView(fromView, modelToShow, parameters);
                return;
            }

            // isOnNetwork starts false and is set only by the polling loop. So when no connection
            // attempt was made, the method always ends at the Wi-Fi state model.
            bool isOnNetwork = false;
            bool attemptedConnection = false;
            OnUpdateProgressView(true, "Checking internet connection", "Please wait...");

            // Records the Scout SSID in the database before disconnecting from the Scout.
            if (me.WifiBoss.CanDisconnect && me.WifiBoss.IsConnectedToScout)
            {
                LogbookDatabase.Set("Wifi", "LastScoutSsid", me.WifiBoss.ConnectedTo.SSID);
                me.WifiBoss.Disconnect(me.WifiBoss.IsConnectedToScout);
                attemptedConnection = true;
            }

            // If still on the Scout without internet, it tries the last internet SSID read from
            // the database. An empty stored value skips the attempt.
            if (me.WifiBoss.IsConnectedToScout && !me.WifiBoss.IsConnectedToInternet)
            {
                var lastInternetSsid = LogbookDatabase.Get<string>("WiFi", "LastInternetSsid", "");

                //this just won't work without verifying the hotspot is available
                if (lastInternetSsid != "")
                {
                    me.WifiBoss.TryConnectTo(new WifiHotspot {SSID = lastInternetSsid });
                    attemptedConnection = true;
                }
            }

            if (attemptedConnection && !isOnNetwork)
            {
                // Polls up to six times, 500 ms apart, for about three seconds at most, blocking
                // the calling thread. It stops at the first internet check that succeeds.
                for (int x = 0; x < 6; x++)
                {
                    Thread.Sleep(500);
                    isOnNetwork = me.WifiBoss.IsConnectedToInternet;
                    if (isOnNetwork)
                    {
                        break;
                    }
                }
            }
            // Hides the progress view before navigating, whichever branch follows.
            OnUpdateProgressView(false, "Checking internet connection", "Please wait...");
            if (!isOnNetwork)
            {
                // Carries the original source view, the destination model and its parameters along
                // to the Wi-Fi state model. The same filter string is sent here with
                // InclusiveFilters false and in RequestScoutThenGo with true.
                Dictionary<string, object> wifiStateModelParameters = new Dictionary<string, object>();
                //we can't connect to internet, take the user to the Wifi state model
                wifiStateModelParameters.Add("ConnectTo",  "the Internet");
                wifiStateModelParameters.Add("HostForReachability", HostForInternetTest);
                wifiStateModelParameters.Add("FromModelType", fromView);
                wifiStateModelParameters.Add("DestinationModelType", modelToShow);
                wifiStateModelParameters.Add("DestinationParameters", parameters);
                wifiStateModelParameters.Add("Filters", "SCOUT|EOBR");
                wifiStateModelParameters.Add("InclusiveFilters", false);

                OnGoToView(fromView, typeof(Eclipse.Plugin.Network.WifiState), wifiStateModelParameters);
            }
            else
            {
                OnGoToView(fromView, modelToShow, parameters);
            }
        }

        /// <summary>
        /// Always ends at the Scout session model. A progress view is shown only when the device is
        /// not on the Scout; in that case, if online, the current SSID is saved as
        /// LastInternetSsid. Progress is then hidden on every path.
        /// </summary>
        public static void RequestScoutThenGo(Type fromView, Type modelToShow, string truckNumber, string regulatoryAuthority, string companyPublicNumber, Dictionary<string, object> parameters, Dictionary<string, object> destinationParameters)
        {
            if (!me.WifiBoss.IsConnectedToScout)
            {
                OnUpdateProgressView(true, "Checking Scout connection", "Please wait...");
                if (me.WifiBoss.IsConnectedToInternet)
                {
                    LogbookDatabase.Set("Wifi", "LastInternetSsid", me.WifiBoss.ConnectedTo.SSID);
                }
            }

            OnUpdateProgressView(false, "Checking Scout connection", "Please wait...");

            // Add writes into the caller's dictionary and throws if any of these keys is already
            // present. ScoutSession is not added here; its presence or absence is only logged.
            parameters.Add("Instructions", "Press the Wifi button on the Scout.");
            parameters.Add("ConnectTo", "the Scout");
            parameters.Add("HostForReachability", "192.168.15.15");
            parameters.Add("FromModelType", fromView);
            parameters.Add("DestinationModelType", modelToShow);
            parameters.Add("DestinationParameters", destinationParameters);
            parameters.Add("Filters", "SCOUT|EOBR");
            parameters.Add("InclusiveFilters", true);
            parameters.Add("TruckNumber", truckNumber);
            parameters.Add("RegulatoryAuthority", regulatoryAuthority);
            parameters.Add("CompanyPublicNumber", companyPublicNumber);


            if (parameters.ContainsKey("ScoutSession"))
            {
                me.Logger.Debug(logbookTag, "ScoutSession EXISTS!");
            }
            else
            {
                me.Logger.Debug(logbookTag, "*** WARNING *** ScoutSession DOES NOT EXISTS!");
            }
            OnGoToView(fromView, typeof(Eclipse.Logbook.Mvc.Model.ScoutSessionModel), parameters);

        }

        public static IWifiBoss TheWifiBoss
        {
            get
            {
                return me.WifiBoss;
            }
        }

        public static bool TryOnAnyConnection
        {
            get
            {
                // True only when the internet is reported and the fixed Scout address answers on
                // port 80. The reachability check is skipped entirely when the internet check is
                // false.
                return IsConnectedToInternet && me.Reachability.IsReachable("192.168.15.15", 80, 3500, false);
            }
        }


        public static bool IsConnectedToInternet
        {
            get
            {
                return me.WifiBoss.IsConnectedToInternet;
            }
        }

        public static bool IsConnectedToScout
        {
            get
            {
                return me.WifiBoss.IsConnectedToScout;
            }
        }

        public static bool IsConnected
        {
            get
            {
                return me.WifiBoss.IsConnected;
            }
        }

        public static bool TryConnectTo(string ssid)
        {
            return me.WifiBoss.TryConnectTo(new WifiHotspot {SSID = ssid});
        }

        public static WifiHotspot ConnectedTo => me.WifiBoss.ConnectedTo;

        public static void StartScan()
        {
            me.WifiBoss.StartScan();
        }

        public static bool IsSpecificScoutVisible(string truckNumber)
        {
            // Matches hotspot keys through SsidHelper using only the truck number.
            return me.WifiBoss.AvailableHotspots.Any(hotspot => SsidHelper.IsMyEld(hotspot.Key, truckNumber));
        }

        public static bool IsSpecificScoutVisible(string companyAuthority, string companyPublicNumber, string truckNumber, string serialNumber)
        {
            // Matches hotspot keys on serial number, truck number and company public number.
            return me.WifiBoss.AvailableHotspots.Any(hotspot => SsidHelper.IsMyEld(hotspot.Key, serialNumber, truckNumber, companyPublicNumber));
        }

        public static WifiHotspot HotspotOfSpecificScout(string companyAuthority, string companyPublicNumber, string truckNumber, string serialNumber)
        {
            // Returns the value of the first matching hotspot, or the default value when none
            // matches.
            return me.WifiBoss.AvailableHotspots.Where(hotspot => SsidHelper.IsMyEld(hotspot.Key, serialNumber, truckNumber, companyPublicNumber)).Select(hotspot => hotspot.Value).FirstOrDefault();
        }

        public static WifiConnectionState ConnectionState
        {
            get
            {
                return me.WifiBoss.ConnectionState;
            }
        }

        public static event EventHandler<ShowViewEventArgs> GoToView;
        /// <summary>
        /// Raised with the singleton as sender. With no subscriber the request is dropped without
        /// notice.
        /// </summary>
        public static void OnGoToView(Type fromView, Type modelToShow, Dictionary<string, object> parameters)
        {
            if (GoToView != null)
            {
                GoToView(me, new ShowViewEventArgs() { FromView = fromView, ModelToShow = modelToShow, Parameters = parameters });
            }
        }

        public static event EventHandler<ProgressEventArgs> UpdateProgressView;
        /// <summary>
        /// Returns whatever Cancel a handler left on the args, or false when there is no
        /// subscriber.
        /// </summary>
        protected static bool OnUpdateProgressView(bool isWorking, string title, string description)
        {
            if (UpdateProgressView != null)
            {
                ProgressEventArgs progressEventArgs = new ProgressEventArgs()
                {
                    IsWorking = isWorking,
                    Title = title,
                    Description = description,
                    Cancel = false,
                    IsPercentage = false,
                };

                UpdateProgressView(me, progressEventArgs);
                return progressEventArgs.Cancel;
            }
            return false;
        }
    }
}
