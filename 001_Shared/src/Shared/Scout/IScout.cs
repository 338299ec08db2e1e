/*
 * A disposable link to a scout device, known by its IP address. Find reports whether the device
 * was found, with optional client settings and a timeout. The other members send commands, commit
 * packets, fetch flux files, read the software version and set a truck number for a simulated
 * scout.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Scout.Commands;
using Eclipse.Logbook.Shared;
using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.Scout
{
    public interface IScout: IDisposable
    {
        string IpAddress { get; }
        bool Find();
        bool Find(WebClientSettings scoutSettings);
        bool Find(WebClientSettings scoutSettings, int timeout);
        string GetSoftwareVersion();
        bool Do(DoSimpleEldCommand command);
        bool Do(DoSimpleEldCommand command, WebClientSettings settings);
        void Commit(List<string> scoutPacket);
        string GetFlux(string filename, bool ignore404);
        bool IsSimulatedScout { get; }
        void SimulateTruckNumber(string truckNumber);
    }
}
