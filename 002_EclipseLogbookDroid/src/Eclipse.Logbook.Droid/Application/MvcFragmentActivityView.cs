using System.Collections.Generic;
using Android.OS;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Application
{
	/// <summary>
	/// An activity bound to the controller MvcManager holds for its model type; FinishedInitializing runs once the app has started.
	/// </summary>
	public class MvcFragmentActivityView<TModel> : Android.Support.V4.App.FragmentActivity
	{
		private bool finishedInitializing;

		public IMvcController Controller { get; set; }

		public TModel Model { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Controller = MvcManager.Instance.GetController<TModel>();
			Controller.Initialize(Controller.Parameters ?? new Dictionary<string, object>());
			Model = (TModel)Controller.GetModel();
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);
			if (!finishedInitializing && App.Current.IsInitialized)
			{
				finishedInitializing = true;
				FinishedInitializing();
			}
		}

		protected virtual void FinishedInitializing()
		{
		}
	}
}
