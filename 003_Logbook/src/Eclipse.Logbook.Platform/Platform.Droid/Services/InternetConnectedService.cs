/*
 * Checks Internet reachability on a timer and raises the static OnConnected or OnDisconnected
 * event only when the result changes. The first check runs 10 ms after construction. Each tick
 * then restarts the timer with ConnectedInterval (60 s) or DisconnectedInterval (1 s). Because the
 * events are static, their handlers hear from every instance.
 */
namespace Eclipse.Logbook.Services
{
	using System;
	using System.Timers;
	using Eclipse.Plugin.Network;

	public class InternetConnectedService
	{
		private readonly Reachability reachable;
		private readonly Timer PeriodicTimer;
		private string logTag = "logbook.internetconnectedservice";

		/// <summary>
		/// Starting these as empty delegates lets them be raised without a null check.
		/// </summary>
		public static event EventHandler<EventArgs> OnConnected = delegate { };		// fires when transitions from not connected to connected
		public static event EventHandler<EventArgs> OnDisconnected = delegate { };	// fires when transitions from connected to not connected

		public bool Connected { get; set; }
		public int ConnectedInterval { get; set; }
		public int DisconnectedInterval { get; set; }

		public InternetConnectedService()
		{
			Connected = false;
			ConnectedInterval = 60 * 1000;
			DisconnectedInterval = 1000;
			reachable = new Eclipse.Plugin.Network.Reachability();
			PeriodicTimer = new Timer(10);
			PeriodicTimer.Elapsed += PeriodicTimer_Elapsed;
			PeriodicTimer.Start();
		}

		/// <summary>
		/// Raises the event for the last known state without running a new check, which lets a new
		/// subscriber learn the current state.
		/// </summary>
		public void UpdateNow()
		{
			if (Connected)
			{
				OnConnected(this, EventArgs.Empty);
			}
			else
			{
				OnDisconnected(this, EventArgs.Empty);
			}
		}

		private void PeriodicTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping the timer first keeps a slow reachability call from overlapping the next
			// tick.
			PeriodicTimer.Stop();
			// see if we are connected to the Internet
			bool wasConnected = Connected;
			Connected = reachable.IsReachable("google.com", 80, 2000, true);
			if (wasConnected != Connected)
			{
				if (Connected)
				{
					OnConnected(this, EventArgs.Empty);
				}
				else
				{
					OnDisconnected(this, EventArgs.Empty);
				}
			}
			PeriodicTimer.Interval = (Connected ? ConnectedInterval : DisconnectedInterval);
			PeriodicTimer.Start();
		}
	}
}
