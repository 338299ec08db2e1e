/*
 * Presents the signed-in driver's details with Sign Out and Done buttons. The details are the
 * driver's name and employee number, the carrier's name, address and authority number, and the
 * home terminal's address and timezone. ShowDialog stores the credential and a sign-out callback
 * before showing. OnCreateView only looks up views and wires the buttons; ShowDetails fills the
 * text from OnResume, once both the credential and the views exist. Setting LogbookCredential
 * afterwards refreshes the text. Sign Out runs the callback, dismisses, and moves the home
 * activity to the sign-in screen; the button is disabled while the home screen controller reports
 * enforcement mode.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using OpenNETCF.IoC;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.Fragments;
using Eclipse.Mvc;
using Eclipse.Logbook.Shared.Domain;

namespace Eclipse.Logbook.Views.DialogFragments
{
	public class DriverInfoDialogFragment : DialogFragmentBase
	{
		private LogbookCredential		logbookCredential;
		private Action					SignOut;
		private Button					signOutButton;
		private Button					doneButton;
		private TextView				txtDriver;
		private TextView				txtCarrierName;
		private TextView				txtCarrierAddressLine1;
		private TextView				txtCarrierAddressLine2;
		private TextView				txtCarrierAddressLine3;
		private TextView				txtCarrierPublicNumber;
		private TextView				txtHomeTerminalAddressLine1;
		private TextView				txtHomeTerminalAddressLine2;
		private TextView				txtHomeTerminalAddressLine3;
		private TextView				txtHomeTerminalTimezone;
		private TextView				statusTextView;

		private const string			logTag					= "logbook.driverinfo";

		/*
		 *	Constructors
		 */
		public DriverInfoDialogFragment()	{}

		/*
		 *	Events
		 */
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			var view = inflater.Inflate (Resource.Layout.DriverInfoDialogLayout, container, true);

			statusTextView					= view.FindViewById<TextView> (Resource.Id.statusTextView);
			txtDriver						= view.FindViewById<TextView> (Resource.Id.text_driver);
			txtCarrierName					= view.FindViewById<TextView> (Resource.Id.text_carrier_name);
			txtCarrierAddressLine1			= view.FindViewById<TextView> (Resource.Id.text_carrier_address_line_1);
			txtCarrierAddressLine2			= view.FindViewById<TextView> (Resource.Id.text_carrier_address_line_2);
			txtCarrierAddressLine3			= view.FindViewById<TextView> (Resource.Id.text_carrier_address_line_3);
			txtCarrierPublicNumber			= view.FindViewById<TextView> (Resource.Id.text_carrier_public_number);
			txtHomeTerminalAddressLine1		= view.FindViewById<TextView> (Resource.Id.text_home_terminal_address_line_1);
			txtHomeTerminalAddressLine2		= view.FindViewById<TextView> (Resource.Id.text_home_terminal_address_line_2);
			txtHomeTerminalAddressLine3		= view.FindViewById<TextView> (Resource.Id.text_home_terminal_address_line_3);
			txtHomeTerminalTimezone			= view.FindViewById<TextView> (Resource.Id.text_home_terminal_timezone);
		
			signOutButton					= view.FindViewById<Button> (Resource.Id.button_signout);
			// there is also a check to see if sign out is enforced
		    var mvc = (HomeScreenController)MvcManager.Instance.GetController<Mvc.Model.HomeScreenModel>();
			signOutButton.Enabled = !mvc.IsEnforcementMode ();
			signOutButton.Click -= SignOutButton_Click;
			signOutButton.Click += SignOutButton_Click;

			doneButton	= view.FindViewById<Button> (Resource.Id.button_done);
			doneButton.Click -= DoneButton_Click; 
			doneButton.Click += DoneButton_Click;

			return view;
		}

		public override void OnDestroyView ()
		{
			// There are no null checks here, so this relies on OnCreateView having assigned both
			// buttons.
			signOutButton.Click -= SignOutButton_Click;
			signOutButton.Dispose();
			doneButton.Click -= DoneButton_Click;
			doneButton.Dispose();
			base.OnDestroyView ();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Releases the credential reference on dispose.
			this.logbookCredential = null;
		}

		/*
		 *	Properties
		 */

		public LogbookCredential LogbookCredential {
			get { 
				return logbookCredential; 
			}
			// Redraws at once. Before the views exist, ShowDetails returns early and OnResume
			// draws the details instead.
			set {
				logbookCredential = value;
				ShowDetails ();
			}
		}

		/*
		 *	Lifecycle Events
		 */

		public override void OnPause ()
		{
			base.OnPause ();
		}

		public override void OnResume ()
		{
			// Sizes the dialog window to its content before the details are filled in.
			Dialog.Window.SetLayout (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			base.OnResume ();
			ShowDetails ();
		}

		private void ShowDetails()
		{	
			// A null txtDriver means OnCreateView has not run yet, so no text view can be written.
			if (logbookCredential == null || txtDriver == null)
			{
				return;
			}
			
			// The driver line has the form "FullName (#EmployeeNumber)".
			txtDriver.Text						= logbookCredential.FullName + " (#" + logbookCredential.EmployeeNumber + ")";
			txtCarrierName.Text					= logbookCredential.CompanyName;
			txtCarrierAddressLine1.Text			= logbookCredential.CompanyAddress1;
			if (!string.IsNullOrEmpty (logbookCredential.CompanyAddress2))
			{
				txtCarrierAddressLine2.Text			= logbookCredential.CompanyAddress2;
				txtCarrierAddressLine3.Text			= logbookCredential.CompanyCity + ", " + logbookCredential.CompanyStateProvince + " " + logbookCredential.CompanyPostalCode;
			}
			else
			{
				txtCarrierAddressLine2.Text			= logbookCredential.CompanyCity + ", " + logbookCredential.CompanyStateProvince + " " + logbookCredential.CompanyPostalCode;
				txtCarrierAddressLine3.Text			= "";
			}
				
			// Formatted as "Authority #PublicNumber".
			txtCarrierPublicNumber.Text			= logbookCredential.CompanyAuthority + " #" + logbookCredential.CompanyPublicNumber;
		
			txtHomeTerminalAddressLine1.Text	= logbookCredential.TerminalAddress1;
			txtHomeTerminalAddressLine2.Text	= logbookCredential.TerminalAddress2;
			// The city line reads "City, StateProvince PostalCode", built the same way as the
			// carrier's.
			txtHomeTerminalAddressLine3.Text	= logbookCredential.TerminalCity + ", " + logbookCredential.TerminalStateProvince + " " + logbookCredential.TerminalPostalCode;
			txtHomeTerminalTimezone.Text		= logbookCredential.TerminalTimezone + " Time Zone";		
		}

		void SignOutButton_Click (object sender, EventArgs e)
		{
			// The caller's sign-out callback runs first, then the dialog closes and the host
			// navigates to the sign-in fragment. Activity is cast to HomeActivity, so this
			// requires that host.
			SignOut ();

			Dismiss ();
			HomeActivity.NavigateTo<SignInFragment>((HomeActivity)Activity, HomeActivity.SignInTag);
		}

		void DoneButton_Click (object sender, EventArgs e)
		{
			Dismiss ();
		}

		/*
		 *	Interface Methods
		 */

		/// <summary>
		/// Show the Driver Info modal dialog
		/// </summary>
		public void ShowDialog(FragmentManager manager, LogbookCredential credential, Action signOutEvent)
		{
			SignOut									= signOutEvent;
			// Writes the field rather than the property, so ShowDetails is not called before the
			// views exist.
			logbookCredential						= credential;

			Show(manager, "driverinfo");
		}
	}
}
