/*
 * Forwards exceptions to Raygun through the process-wide RaygunClient. Attach must run first;
 * until it has, every Send overload returns without reporting. The overloads differ only in which
 * of tags, custom data and application version they pass along.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mindscape.Raygun4Net;

namespace Eclipse.Plugin.ErrorReporting
{
	public class ErrorReporter : IErrorReporter
	{
		/// <summary>
		/// Set only by Attach and never reset, so one Attach enables every later Send.
		/// </summary>
		bool attached = false;

		public void Attach()
		{
			RaygunClient.Attach ("YOUR_RAYGUN_API_KEY");
			this.attached = true;
		}

		public void Send (Exception exception)
		{
			if (!this.attached) {
				return;
			}

			RaygunClient.Current.SendInBackground (exception);
		}

		public void Send (Exception exception, IList<string> tags)
		{
			if (!this.attached) {
				return;
			}

			RaygunClient.Current.SendInBackground (exception, tags);
		}

		public void Send (Exception exception, IList<string> tags, IDictionary userCustomData)
		{
			if (!this.attached) {
				return;
			}

			RaygunClient.Current.SendInBackground (exception, tags, userCustomData);
		}

		public void Send (Exception exception, IList<string> tags, string version)
		{
			if (!this.attached) {
				return;
			}

			// The version is set on the shared current client, so it stays in effect for later
			// reports sent through the overloads without a version.
			RaygunClient.Current.ApplicationVersion = version;
			RaygunClient.Current.SendInBackground (exception, tags);
		}

		public void Send (Exception exception, IList<string> tags, IDictionary userCustomData, string version)
		{
			if (!this.attached) {
				return;
			}
			RaygunClient.Current.ApplicationVersion = version;
			RaygunClient.Current.SendInBackground (exception, tags, userCustomData);
		}
	}
}
