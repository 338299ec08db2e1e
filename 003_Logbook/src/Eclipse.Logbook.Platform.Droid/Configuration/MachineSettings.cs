using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Shared;

namespace Eclipse.Logbook.Configuration
{
    /// <summary>
    /// The addresses of the machines the app talks to, read from environment variables that default to what the code names:
    /// PRIRETO_SERVER_URL (the logbook web server), PRIRETO_ELD_ADDRESS (the Scout ELD, host[:port]) and
    /// PRIRETO_REACHABILITY_HOSTS (name=host[:port] pairs, comma separated, for the hosts a reachability check names;
    /// the name * stands for every host not listed).
    /// </summary>
    public static class MachineSettings
    {
        public const string EldAddressNamed = "192.168.15.15";

        public static string ServerUrl
        {
            get
            {
                var url = Read("PRIRETO_SERVER_URL", LogbookConfig.LogbookProductionServerUrl);
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public static string EldAddress
        {
            get { return Read("PRIRETO_ELD_ADDRESS", EldAddressNamed); }
        }

        /// <summary>
        /// The address a reachability check of host:port goes to: the one its setting names, the ELD's for the ELD's host.
        /// </summary>
        public static void MapReachabilityHost(ref string host, ref int port)
        {
            var pairs = Read("PRIRETO_REACHABILITY_HOSTS", "").Split(',')
                .Select(pair => pair.Split('='))
                .Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim(), StringComparer.OrdinalIgnoreCase);
            string address;
            if (!pairs.TryGetValue(host, out address))
            {
                if (host == EldAddressNamed)
                    address = EldAddress;
                else if (!pairs.TryGetValue("*", out address))
                    return;
            }
            var parts = address.Split(':');
            host = parts[0];
            if (parts.Length > 1)
                port = int.Parse(parts[1]);
        }

        private static string Read(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value.Trim();
        }
    }
}
