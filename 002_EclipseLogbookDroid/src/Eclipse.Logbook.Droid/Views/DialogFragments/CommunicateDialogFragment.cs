/*
 * Repeats a one-second cycle: scan for the truck's ELD hotspot, force a connection to it, then
 * communicate through CommunicateWithScoutController until the controller reports nothing more to
 * do. ShowDialog loads the truck number and stores the callbacks. OnCreateView binds the views and
 * creates the timer, OnResume enables the timer and subscribes to progress, and OnPause and
 * OnDestroyView unsubscribe and stop it. The static WinningCommunicateSession is shared by all
 * instances so that only one tick does the work at a time, with zero meaning unclaimed. Timer
 * ticks run off the UI thread, so view updates are posted through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Plugin.Async;
using Object = Java.Lang.Object;
using Eclipse.Plugin.Network;

namespace Eclipse.Logbook.Views.DialogFragments
{
	using System.Timers;

	using Timer = System.Timers.Timer;

	public class CommunicateDialogFragment : Application.MvcDialogFragmentView<ScoutSessionModel>
	{
		public static bool IsOpen = false;

		private Button cancelButton;
		private TextView statusTextView;

		private const string logTag = "comm";

		/// <summary>
		/// The tick handler disables the timer on entry. It re-arms the timer only when another
		/// pass is needed, so ticks from this timer do not overlap.
		/// </summary>
		private Timer EverySecondTimer;

		private bool Cancelled;

		/// <summary>
		/// Passes the model to the controller that the Controller-backed property below returns.
		/// </summary>
		public CommunicateDialogFragment(ScoutSessionModel model)
		{
			CommunicateWithScoutController.SetModel(model);
		}

		public bool DialogResult;

		object locker = new object();
		string CancelReason = "";

		/// <summary>
		/// These no-op defaults let the tick and cancel handlers invoke the callbacks without null
		/// checks. The shorter ShowDialog overload leaves CommunicateCancelled as a no-op.
		/// </summary>
		Action<string> CommunicateComplete = (s) => { };
		Action<string> CommunicateCancelled = (s) => { };

		/// <summary>
		/// Values in the parameter dictionary override those set by ShowDialog. If no TruckNumber
		/// is passed and none is set yet, a fixed placeholder is used so the status text still
		/// shows something.
		/// </summary>
		public override void Initialize(Dictionary<string, object> parameters)
		{
			base.Initialize(parameters);

			if (parameters.ContainsKey("TruckNumber"))
			{
				TruckNumber = (string) parameters["TruckNumber"];
			}
			else
			{
				if (string.IsNullOrEmpty(TruckNumber))
				{
					TruckNumber = "???";
				}
			}

			if (parameters.ContainsKey("CompanyPublicNumber"))
			{
				CompanyPublicNumber = (string) parameters["CompanyPublicNumber"];
			}

			if (parameters.ContainsKey("RegulatoryAuthority"))
			{
				RegulatoryAuthority = (string) parameters["RegulatoryAuthority"];
			}
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Dialog.Window.RequestFeature (WindowFeatures.NoTitle);
			var view = inflater.Inflate(Resource.Layout.CommunicateDialog, container, true);

			statusTextView = view.FindViewById<TextView>(Resource.Id.communicateStatus);

			cancelButton = view.FindViewById<Button>(Resource.Id.communicateCancelButton);
			// Removing the handler before adding it keeps a single subscription if the view is
			// created more than once.
			cancelButton.Click -= CancelButton_Click;
			cancelButton.Click += CancelButton_Click;

			// The timer is created here but left disabled; OnResume enables it.
			EverySecondTimer = new Timer(1000);
			EverySecondTimer.Elapsed -= EverySecondTimerOnElapsed;
			EverySecondTimer.Elapsed += EverySecondTimerOnElapsed;
			CommunicateWithScoutController.Cancelled -= CommunicateWithScoutController_Cancelled;
			CommunicateWithScoutController.Cancelled += CommunicateWithScoutController_Cancelled;

			return view;
		}

		void CommunicateWithScoutController_Cancelled (object sender, LogbookErrorEventArgs e)
		{
			// Marshals to the UI thread before touching views. The error text replaces the status
			// and the button is relabelled Close, but clicking it still runs CancelButton_Click.
			Activity.RunOnUiThread(() =>
				{
					Cancelled = true;
					CancelReason = e.ErrorMessage;
				statusTextView.Text = e.ErrorMessage;
				cancelButton.Text = "Close";
				});
		}


		public override void OnDestroyView()
		{
			// Unhooks the controller and timer handlers and stops the timer, so no tick or event
			// touches the view after it is destroyed.
			CommunicateWithScoutController.Cancelled -= CommunicateWithScoutController_Cancelled;

			cancelButton.Click -= CancelButton_Click;
			DisableTimer();
			EverySecondTimer.Elapsed -= EverySecondTimerOnElapsed;
			cancelButton.Dispose();
			base.OnDestroyView();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				cancelButton.Click -= CancelButton_Click;
			}
		}

		CommunicateWithScoutController CommunicateWithScoutController
		{
			get { return Controller as CommunicateWithScoutController; }
		}

		private string TruckNumber { get; set; }
		private string RegulatoryAuthority { get; set; }
		private string CompanyPublicNumber { get; set; }
		private string SerialNumber { get; set; }
		private ScoutState ScoutState { get; set; }

		public override void OnResume()
		{
			// Resets the result and the status text on every return to the foreground. It then
			// enables the timer, so the first scan starts about one second later.
			DialogResult = false;

			statusTextView.Text = "Truck " + TruckNumber + "'s ELD is not yet awake";

            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
			SetStyle(StyleNoFrame, 16973829);

			EverySecondTimer.Interval = 1000;
			EverySecondTimer.Enabled = true;

			// The controller receives the truck, authority and company values before the first
			// tick calls ScanForTruckScout.
			CommunicateWithScoutController.IfSimulatedDoSetup(TruckNumber, RegulatoryAuthority, CompanyPublicNumber);
			CommunicateWithScoutController.TruckNumber = TruckNumber;

			// Progress is subscribed here and removed in OnPause, so status updates arrive only
			// while the dialog is in the foreground.
			CommunicateWithScoutController.Progress -= CommunicateWithScoutController_Progress;
			CommunicateWithScoutController.Progress += CommunicateWithScoutController_Progress;

			base.OnResume();
		}

		void CommunicateWithScoutController_Progress (object sender, LogbookProgressEventArgs e)
		{
			Activity.RunOnUiThread(() =>
				{
					statusTextView.Text = e.ProgressMessage;
				});
		}

		public override void OnPause()
		{
			CommunicateWithScoutController.Progress -= CommunicateWithScoutController_Progress;
			DisableTimer();
			// Releasing the shared session on pause lets a dialog that resumes later claim it on
			// its next tick.
			WinningCommunicateSession = 0;
			base.OnPause();
		}

		void CancelButton_Click (object sender, EventArgs e)
		{
			// The cancel callback receives a fixed reason string. The session is cleared before
			// dismissing so another dialog's tick can claim it.
			EverySecondTimer.Stop();
			CommunicateCancelled("Cancelled by user");
			DialogResult = false;
			WinningCommunicateSession = 0;
			Dismiss();
		}

		void DisableTimer()
		{
			Cancelled = true;
			EverySecondTimer.Enabled = false;
		}

		/// <summary>
		/// A tick that finds this at zero stores its own random value and goes on; a tick that
		/// finds another value returns at once. Each branch of the owning tick sets it back to
		/// zero.
		/// </summary>
		public static int WinningCommunicateSession;
		async void EverySecondTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			// Disabling the timer first stops the next one-second tick from starting while a slow
			// scan or communicate is still running.
			EverySecondTimer.Enabled = false;
			EverySecondTimer.Interval = 1000;
			Activity.RunOnUiThread(() =>
				{
					cancelButton.Enabled = true;
					View.Invalidate();
				});

			// Example: if the shared value is 0 and Next() returns 12345, this tick stores 12345
			// and passes the check below. A tick drawing 678 that arrives afterwards sees 12345
			// and returns.
			var mySession = 0;
			lock (locker)
			{
				mySession = new Random().Next();
				AppHelperBase.Logger.Debug(logTag, "Top of EverySecondTimer. WinningCommunicationSession: " + WinningCommunicateSession);
				if (WinningCommunicateSession == 0)
				{
					WinningCommunicateSession = mySession;
				}
			}

			AppHelperBase.Logger.Debug (logTag, "EverySecond_Elapsed()  Master session: " + WinningCommunicateSession + " My session: " + mySession);

			if (WinningCommunicateSession != mySession)
			{
				AppHelperBase.Logger.Debug(logTag, "Not opening because another Communicate dialog is already open.");
				return;
			}

			// Execute blocks this timer thread until the scan ends. A null result means the
			// truck's hotspot was not found on this pass.
			var hotspot = CommunicateWithScoutController.ScanForTruckScout(TruckNumber, SerialNumber, CompanyPublicNumber).Execute();

			// We found a match
			if (hotspot != null)
			{
				var retry = 0;
				AppHelperBase.Logger.Debug(logTag, "try forcing connection...");
				Activity.RunOnUiThread(() =>
					{
						statusTextView.Text = "Connecting to: " + hotspot.SSID;
						View.Invalidate();
					});
				var force = CommunicateWithScoutController.TryForcingScoutConnection(hotspot).Execute();
				// One first attempt plus up to three retries, so at most four tries. retry counts
				// 0, 1, 2, and the loop ends when it reaches 3 or an attempt succeeds.
				while (!force && retry < 3)
				{
					force = CommunicateWithScoutController.TryForcingScoutConnection(hotspot).Execute();
					retry ++;
				}

				if (force)
				{
					Activity.RunOnUiThread(() =>
						{
							statusTextView.Text = "Communicating with: " + hotspot.SSID;
							View.Invalidate();
						});
					AppHelperBase.Logger.Debug(logTag, "Attempting to communicate...");
					// Only this step is awaited. If Successful is false, the error is shown and
					// the cycle ends. If Continue is true, the timer is re-armed for another pass.
					// Otherwise the dialog is dismissed and the completion callback runs.
					var communicationResult = await CommunicateWithScoutController.Communicate().GetAsync();

					AppHelperBase.Logger.Debug(logTag, "Back from Communicate. successful: " + communicationResult.Successful + " continue: " + communicationResult.Continue);
					if (!communicationResult.Successful)
					{
						AppHelperBase.Logger.Debug (logTag, "ERROR. communicate failed: " + communicationResult.Error);

						Activity.RunOnUiThread(() =>
							{
								statusTextView.Text = "Error: " + communicationResult.Error;
								cancelButton.Text = "Close";
								View.Invalidate();
							});
						WinningCommunicateSession = 0;
						return;
					}

					// Clearing the session before Start lets the next tick claim it again.
					if (communicationResult.Continue)
					{
						WinningCommunicateSession = 0;
						EverySecondTimer.Start ();
					}
					else
					{
						AppHelperBase.Logger.Debug (logTag, "Dismiss() the Communicate dialog.");

						Activity.RunOnUiThread(() =>
							{
								Dismiss();
							});

						WinningCommunicateSession = 0;

						AppHelperBase.Logger.Debug (logTag, "CommunicationComplete()");
						// The callback runs on this background thread, while the dismissal has
						// only been queued to the UI thread.
						CommunicateComplete(communicationResult.FluxSession);
						WinningCommunicateSession = 0;
					}
				}
				else
				{
					AppHelperBase.Logger.Debug(logTag, "ERROR. Not able to connect to ELD");
					Activity.RunOnUiThread(() =>
						{
							statusTextView.Text = "ERROR. Not able to connect to ELD. Try again later.";
							cancelButton.Text = "Close";
							View.Invalidate();
						});
					WinningCommunicateSession = 0;
				}
			}
			else
			{
				// No hotspot was found, so the timer is re-enabled to scan again a second later,
				// and the session is released.
				if (WinningCommunicateSession == mySession)
				{
					EverySecondTimer.Enabled = true;
					WinningCommunicateSession = 0;
				}
			}
		}

		/// <summary>
		/// The truck number comes from the stored Install value, falling back to the Current value.
		/// If both are empty, the dialog is not shown at all.
		/// </summary>
		public void ShowDialog (FragmentManager manager, string regulatoryAuthority, string companyPublicNumber, string serialNumber, Action<string> communicateCompleteAction)
		{
			AppHelperBase.Logger.Debug(logTag, "Communicate.ShowDialog()");
			CommunicateComplete = communicateCompleteAction;

			TruckNumber = LogbookDatabase.Get<string> ("Install", "TruckNumber", "");
			if (string.IsNullOrEmpty (TruckNumber))
			{
				TruckNumber = LogbookDatabase.Get<string> ("Current", "TruckNumber", "");
			}
			RegulatoryAuthority = regulatoryAuthority;
			CompanyPublicNumber = companyPublicNumber;
			SerialNumber = serialNumber;

			if (!string.IsNullOrEmpty(TruckNumber))
			{
				Show (manager, "communicate");
			}
		}

		public void ShowDialog (FragmentManager manager, string regulatoryAuthority, string companyPublicNumber, string serialNumber, Action<string> communicateCompleteAction, Action<string> communcateCancelledAction)
		{
			// Stores the cancel callback, then delegates to the other overload.
			CommunicateCancelled = communcateCancelledAction;
			ShowDialog (manager, regulatoryAuthority, companyPublicNumber, serialNumber, communicateCompleteAction);
		}
	}
}
