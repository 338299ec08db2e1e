/*
 * Declares a port reachability test with a timeout, plus host-to-IP lookup.
 */
namespace Eclipse.Plugin.Network
{
    public interface IReachability
    {
        bool IsReachable(string hostOrIpAddress, int port, int timeout, bool doDnsLookup);
        string GetIpFromHost(string host);
    }
}
