/*
 * Decides whether a host answers on a TCP port within a timeout. The public IsReachable first lets
 * MachineSettings remap host and port. It then either resolves the name through DNS or parses it
 * as a literal IP address. The helpers open a socket, wait for the connect up to the remaining
 * time, and close the socket in every case, turning any exception or timeout into false.
 * GetIpFromHost returns the first resolved address or a DNS error text.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;

namespace Eclipse.Plugin.Network
{
	public class Reachability: IReachability
	{
		public static Reachability Instance { get; } = new Reachability ();

		public bool IsReachable (string hostOrIpAddress, int port, int timeout, bool doDnsLookup)
		{
			// Host and port may be replaced through ref before either path runs.
			Eclipse.Logbook.Configuration.MachineSettings.MapReachabilityHost (ref hostOrIpAddress, ref port);
			if (doDnsLookup) {
				return this.IsReachable (hostOrIpAddress, port, timeout);
			}

			// With DNS lookup off the host must be a literal IP address; IPAddress.Parse throws on
			// anything else, outside any catch.
			var ipAddress = IPAddress.Parse (hostOrIpAddress);
			return this.IsReachable (ipAddress, port, timeout);
		}

		bool IsReachable (IPAddress ipAddress, int port, int timeout)
		{
			Socket socket = null;
			try {
				Stopwatch connectionStopwatch = new Stopwatch();
				connectionStopwatch.Start();

				// InterNetwork restricts the socket to IPv4.
				socket = new System.Net.Sockets.Socket (System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				var result = socket.BeginConnect (ipAddress, port, null, null);
				// Time already spent is subtracted and floored at zero; for example, 2000 ms with
				// 15 ms elapsed waits up to 1985 ms.
				timeout = Math.Max (timeout - (int)connectionStopwatch.ElapsedMilliseconds, 0);
				// On timeout this returns false, and the finally block closes the socket, which
				// ends the pending connect.
				if (!result.AsyncWaitHandle.WaitOne (timeout, true)) {
					return false;
				}

				socket.EndConnect (result);
				return socket.Connected;
			} catch (Exception ex) {
				return false;
			} finally {
				if (socket!=null) {
					socket.Close ();				
				}
			}
		}

		/// <summary>
		/// Connects by host name and leaves name resolution to BeginConnect.
		/// </summary>
		bool IsReachableViaNetbiosName(string host, int port, int timeout)
		{
			Socket socket = null;
			try {
				Stopwatch connectionStopwatch = new Stopwatch();
				connectionStopwatch.Start();

				socket = new System.Net.Sockets.Socket (System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);

				var result = socket.BeginConnect (host, port, null, null);
				
				timeout = Math.Max (timeout - (int)connectionStopwatch.ElapsedMilliseconds, 0);
				if (!result.AsyncWaitHandle.WaitOne (timeout, true)) {
					return false;
				}

				socket.EndConnect (result);
				return socket.Connected;
			} catch
			{
				return false;
			}   finally {
				if (socket!=null) {
					socket.Close ();				
				}
			}
		}

		bool IsReachable (string host, int port, int timeout)
		{
			Socket socket = null;
			try {
				Stopwatch connectionStopwatch = new Stopwatch();
				connectionStopwatch.Start();

				IPHostEntry ipHostEntry;
				// if there is an error, we say not reachable here
				try {
					// The DNS wait may use the whole timeout, and its elapsed time is later taken
					// off the connect wait.
					var dnsMarker = Dns.BeginGetHostEntry (host, null, null);
					if (!dnsMarker.AsyncWaitHandle.WaitOne (timeout, true)) {
						return false;
					}
					
					ipHostEntry = Dns.EndGetHostEntry (dnsMarker);
				} catch (Exception ex) {
					return false;
				}

				socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				// Passing the whole address list lets the connect try each resolved address.
				var result = socket.BeginConnect (ipHostEntry.AddressList, port, null, null);
				
				timeout = Math.Max (timeout - (int)connectionStopwatch.ElapsedMilliseconds, 0);
				if (!result.AsyncWaitHandle.WaitOne (timeout, true)) {
					return false;
				}

				socket.EndConnect (result);
				return socket.Connected;
			} catch
			{
				return false;
			}   finally {
				if (socket!=null) {
					socket.Close ();				
				}
			}
		}

		public string GetIpFromHost (string host)
		{
			string ip = "";

			try {
				// Only SocketException is turned into error text; any other exception propagates.
				ip = Dns.GetHostAddresses (host)[0].ToString();
			}
			catch (System.Net.Sockets.SocketException ex) {
				ip = string.Format ("DNS Error: {0}", ex.Message);
			}
			
			return ip;
		}
	}
}
