/*
 * Drives the data-sending screen. Sync opens a communicate dialog built from a commit-session
 * model and, when a session id comes back, loads that session on the UI thread and refreshes.
 * Submit uploads new data through the fragment's SendServerFluxController behind a progress
 * dialog, unless demo mode is on or there is no connection. A one-second timer calls
 * RefreshScreen, which checks reachability on a background task and then, on the UI thread,
 * enables Submit. It also shows the sync reminder when the last submit is at least 30 minutes old
 * and a truck is assigned. The timer starts in OnCreateView and is detached in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Timer = System.Timers.Timer;
using Eclipse.Logbook.Shared.Flux;

namespace Eclipse.Logbook.Views.Fragments
{
	public class SendFragment : MvcFragmentView<SendServerFluxModel>
	{
		Button SyncButton;
		Button SubmitButton;
		TextView ErrorTextView;
		TextView Instructions;
		LinearLayout SyncLayout; // main at time of sync
		TextView InternetRequired;
		/// <summary>
		/// Elapsed fires off the UI thread, so RefreshScreen passes all view work to RunOnUiThread.
		/// </summary>
		Timer EverySecondTimer;

		public SendFragment()
		{
			RetainInstance = true;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void Initialize(Dictionary<string, object> parameters)
		{
			base.Initialize(parameters);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.fragment_send, null);

			SyncLayout = view.FindViewById<LinearLayout>(Resource.Id.send_ready_to_sync_layout);
			ErrorTextView = view.FindViewById<TextView>(Resource.Id.transmission_error);
			Instructions = view.FindViewById<TextView>(Resource.Id.synch_instructions);
			InternetRequired = view.FindViewById<TextView>(Resource.Id.internet_required);

			SyncButton = view.FindViewById<Button>(Resource.Id.button_scout_sync);
			SyncButton.Click += (sender, args) =>
			{
				ClearErrors();
				// Taken once so the commit-session model is built for a single moment.
				var timeOfSubmitSync = CurrentTime.UtcNow;
				var dialogFragment = new DialogFragments.CommunicateDialogFragment(
					CommunicateWithScoutController.BuildCommitSessionModel(HomeScreenModel.DriverId, timeOfSubmitSync, true));
				dialogFragment.ShowDialog(Activity.SupportFragmentManager, 
					HomeScreenModel.RegulatoryAuthority, 
					HomeScreenModel.CarrierNumber,
					"NOTVALIDSERIAL",
					  (sessionId) =>  // get back a session id to retrieve scout data
					  {
						  // SCOUT COMMIT SUCCEEDED: Get latest data from Scout
						  Activity.RunOnUiThread(
							  () =>
							  {
								  // The completion callback passed here is empty. RefreshScreen
								  // runs right after this call returns.
								  HomeScreenController.LoadLatestScoutSession(
									  sessionId,
									  "SubmitSync",
									  () =>
									  {
									  });
								  RefreshScreen();
							  });
					  });
			};

			SubmitButton = view.FindViewById<Button>(Resource.Id.button_submit);
			SubmitButton.Click += (sender, args) =>
			{
				// In demo mode the upload is skipped and the app goes straight back to the status
				// screen.
				if (SendServerFluxController.IsDemoMode)
				{
					Toast.MakeText(Activity.ApplicationContext, "DEMO MODE. Send Successful!", ToastLength.Short).Show();

					HomeActivity.NavigateTo<CurrentStatusFragment>(
						(HomeActivity)Activity,
						HomeActivity.CurrentStatusTag,
						Array.Empty<KeyValuePair<string, string>>());
					return;
				}

				if (SendServerFluxController.IsConnectedToInternet == false)
				{
					ShowError(true, "Not connected to the Internet. Sending data requires an active Internet connection.");
					return;
				}
				// Disabled while the upload runs; the result callback turns it back on.
				SubmitButton.Enabled = false;
				ShowError(false, "");

				var progressDialog = ProgressDialog.Show(Activity, "Please wait...", "Uploading ELD data...", true);

				// The callback may arrive off the UI thread, so button and error updates go
				// through RunOnUiThread.
				SendServerFluxController.SubmitNewDataToServer(
					(fluxResult, message) =>
					{
						// on main thread when we get a response from flux call back
						Activity.RunOnUiThread(
							() =>
							{
								try
								{
									SubmitButton.Enabled = true; // turn the button back on


									// An empty message means success, so the error area stays
									// hidden from the reset above.
									if (!string.IsNullOrEmpty(message)) // if error
									{
										ShowError(true, message);
									}

								}
								catch (Exception ex)
								{
									// Exceptions are reported and not rethrown, so the dismiss
									// below still runs.
									ServiceLocator.Get<Eclipse.Plugin.ErrorReporting.IErrorReporter>().Send(ex);
								}
								progressDialog.Dismiss(); // remove the busy screen

							});
					}).Execute();
			};

			ShowError(false, ""); //reset it
			// Must exist before the RefreshScreen call below, which uses it.
			Reach = new Eclipse.Plugin.Network.Reachability();

			EverySecondTimer = new Timer(1000);
			EverySecondTimer.Elapsed += EverySecondTimer_Elapsed;
			EverySecondTimer.Start();
			RefreshScreen();
			return view;
		}

		// timer goes off every second
		private void EverySecondTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Stopping and restarting counts the next second from here. RefreshScreen returns once
			// its task is queued, so the restart does not wait for the network check.
			EverySecondTimer.Stop();
			RefreshScreen();
			EverySecondTimer.Interval = 1000;
			EverySecondTimer.Start();
		}


		Eclipse.Plugin.Network.Reachability Reach;

		void RefreshScreen()
		{
			System.Threading.Tasks.Task.Run(() =>
			{
			// The check returns a bool directly, so it runs inside Task.Run to keep the UI thread
			// free.
			var iFoundConnectRemote = Reach.IsReachable("reachability-check.example", 80, 3000, true);
			Activity.RunOnUiThread(
				() =>
				{
					SubmitButton.Enabled = iFoundConnectRemote;
					if (iFoundConnectRemote)
						InternetRequired.SetTextColor(Resources.GetColor(Resource.Color.scout_green));
					else
						InternetRequired.SetTextColor(Resources.GetColor(Resource.Color.critical_red));


					// check the last submitted date and how long
					TimeSpan ts = CurrentTime.UtcNow - SendServerFluxController.SubmitPacketDateTime;

					// truck assigned then when was the last packet sent to the EDL provider
					var customStr = "";
					// Under 30 minutes, or with no truck, the layout is hidden and the lambda
					// returns before Instructions changes. Otherwise only the largest unit is
					// shown: 20 days gives "More than 14 days ", 2 days 5 hours gives "2 day(s) ",
					// and 45 minutes gives "45 minutes ".
					if ((ts < new TimeSpan(0, 30, 0)) || string.IsNullOrEmpty(HomeScreenController.CurrentTruckNumber))
					{
						SyncLayout.Visibility = ViewStates.Gone;
						return;
					}
					else
					{
						SyncLayout.Visibility = ViewStates.Visible;

						if (ts.Days > 14)
						{
							customStr += "More than 14 days ";
						}
						else if (ts.Days > 0)
						{
							customStr += ts.Days + " day(s) ";
						}
						else if (ts.Hours > 0)
						{
							customStr += ts.Hours + " hours ";
						}
						else if (ts.Minutes > 0)
						{
							customStr += ts.Minutes + " minutes ";
						}
					} // visible
					Instructions.Text = "It has been " + customStr + "since you synched with your truck's ELD.";
				});
			});
		}


		void ClearErrors()
		{
			ErrorTextView.Text = "";
			// Gone removes the error area from the layout, while ShowError(false, ...) uses
			// Invisible and keeps its space.
			ErrorTextView.Visibility = ViewStates.Gone;
		}

		public override void OnDestroyView()
		{
			// Later ticks no longer call RefreshScreen once the views are gone.
			EverySecondTimer.Elapsed -= EverySecondTimer_Elapsed;
			EverySecondTimer.Stop();
			base.OnDestroyView();
		}

		private HomeScreenController HomeScreenController =>
			 (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();

		private HomeScreenModel HomeScreenModel => HomeScreenController.Model;
		/// <summary>
		/// The Controller from the MvcFragmentView base, cast to the send controller.
		/// </summary>
		private SendServerFluxController SendServerFluxController => (SendServerFluxController)Controller;

		void SendServerFluxController_SubmitCompleted(object sender, SubmitFluxEventArgs e)
		{
		}

		void ShowError(bool visible, string errorMessage)
		{
			ErrorTextView.Text = errorMessage;
			ErrorTextView.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
		}
	}
}
