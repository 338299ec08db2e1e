/*
 * Runs a Wi-Fi connection screen whose state lives in one WifiState model. Initialize resolves the
 * logger, reachability and Wi-Fi services, copies optional settings from the parameter dictionary
 * into a new model, and takes a first status snapshot with a rescan. UpdateWifiStatus later
 * refreshes that same model in place from the Wi-Fi service. EnableWifi, ConnectTo and Disconnect
 * forward straight to that service. DestinationModelType and DestinationParameters record where to
 * go next. Dispose clears the service references, so none of the other methods can be used after
 * it.
 */
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Plugin.Network;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Application.Controller
{
    public class ConnectToWifiController : Eclipse.Mvc.MvcController<WifiState>
    {
        public Eclipse.Plugin.Logging.ILogger Logger;
        public IReachability Reachability;
        public const string logTag = "logbook.wifi";

        public Type DestinationModelType { get; set; }
        public Dictionary<string, object> DestinationParameters { get; set; }
        public IWifiBoss WifiBoss;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            Logger = Eclipse.Plugin.ServiceLocator.Logger;
            WifiBoss = OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<IWifiBoss>();
            Reachability = Eclipse.Plugin.ServiceLocator.Reachability;

            Model = new WifiState();

            // Each optional key is cast directly to its expected type, so a key that is present
            // with the wrong type throws InvalidCastException, while an absent key leaves the
            // WifiState default.
            if (parameters.ContainsKey("Filters"))
                Model.Filters = (string)parameters["Filters"];

            if (parameters.ContainsKey("InclusiveFilters"))
                Model.InclusiveFilters = (bool)parameters["InclusiveFilters"];

            if (parameters.ContainsKey("OnlyRememberedNetworks"))
                Model.OnlyRememberedNetworks = (bool)parameters["OnlyRememberedNetworks"];

            if (parameters.ContainsKey("HostForReachability"))
                Model.HostForReachability = (string)parameters["HostForReachability"];

            if (parameters.ContainsKey("Instructions"))
                Model.Instructions = (string)parameters["Instructions"];

            // Without a DestinationModelType parameter the next screen defaults to
            // HomeScreenModel, with an empty parameter dictionary.
            DestinationModelType = typeof(HomeScreenModel);
            if (parameters.ContainsKey("DestinationModelType"))
                DestinationModelType = (Type)parameters["DestinationModelType"];

            DestinationParameters = new Dictionary<string, object>();
            if (parameters.ContainsKey("DestinationParameters"))
                DestinationParameters = (Dictionary<string, object>)parameters["DestinationParameters"];

            // This must come after the service lookups above, because UpdateWifiStatus calls
            // WifiBoss and Logger.
            UpdateWifiStatus(true);
        }

        public override void Dispose()
        {
            WifiBoss = null;
            Logger = null;
            Reachability = null;

            base.Dispose();
        }


        public void EnableWifi()
        {
            WifiBoss.EnableWifi();
        }

        /// <summary>
        /// Changes and returns the controller's own Model rather than a new object, so the caller
        /// and the view share the result. Internet checks always run. When Wi-Fi is disabled the
        /// method returns early, and Connected, ConnectedTo and the network lists keep their
        /// earlier values. Any exception is logged and swallowed, and the model is returned with
        /// whatever fields were set before the failure.
        /// </summary>
        public WifiState UpdateWifiStatus(bool rescan)
        {
            var retVal = Model;

            try
            {
                //check current states
                retVal.InternetConnected = WifiBoss.CheckInternetConnection();
                retVal.InternetConnectionType = WifiBoss.CheckInternetConnectionType();
                retVal.AvailableNetworkTypes = WifiBoss.GetAvailableNetworks();
                retVal.Enabled = WifiBoss.IsWifiEnabled;

                if (!retVal.Enabled)
                    return retVal;

                retVal.Connected = WifiBoss.IsConnected;

                // When not connected, ConnectedTo and ConnectionState are not cleared and keep
                // their previous values.
                if (retVal.Connected)
                {
                    retVal.ConnectedTo = WifiBoss.ConnectedTo;
                    retVal.ConnectionState = WifiBoss.ConnectionState;
                }

                // When rescan is false, scanning is skipped and the AvailableNetworks and
                // RememberedNetworks lists from the last scan stay in the model.
                if (rescan)
                {
                    //then scan
                    Logger.Debug(logTag, "Rescan for wifi networks");
                    WifiBoss.StartScan();
                    retVal.AvailableNetworks = WifiBoss.AvailableHotspots;
                    retVal.RememberedNetworks = WifiBoss.RememberedHotspots;
                }

                Logger.Debug(logTag, "Wifi state: " + retVal.ConnectionState);
            }
            catch(Exception ex)
            {
                Logger.Error(logTag, ex.Message);
                ErrorLogger.Log(ex);
            }

            return retVal;
        }

        public bool CheckReachability()
        {
            // Returns false without a network call when no host is set. The final argument is true
            // only for hosts that begin with lowercase "www".
            return (!string.IsNullOrEmpty(Model.HostForReachability) && Reachability.IsReachable(Model.HostForReachability, 80, 500, Model.HostForReachability.StartsWith("www")));
        }

        public bool ConnectTo(WifiHotspot hotspot)
        {
            return WifiBoss.TryConnectTo(hotspot);
        }

        public void Disconnect()
        {
            // IsScout is evaluated against the current connection before the disconnect is
            // requested.
            WifiBoss.Disconnect(IsScout);
        }

        /// <summary>
        /// True only when connected and the upper-cased SSID contains "EOBR". For example, an SSID
        /// of "eobr-12" matches, and no connection gives false.
        /// </summary>
        public bool IsScout
        {
            get
            {
                var cw = WifiBoss.ConnectedTo;

                if (cw == null)
                    return false;

                return (cw.SSID.ToUpper().Contains("EOBR"));
            }
        }
    }
}
