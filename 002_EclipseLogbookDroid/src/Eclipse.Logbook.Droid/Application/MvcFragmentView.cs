/*
 * Binds a support fragment to the controller MvcManager returns for TModel, which is fetched at
 * construction. OnCreate initializes the controller with its Parameters, or with an empty
 * dictionary when they are null, and casts its model to TModel.
 */
using System.Collections.Generic;
using Android.OS;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Application
{
	/// <summary>
	/// A full-screen fragment bound to the controller MvcManager holds for its model type.
	/// </summary>
	public class MvcFragmentView<TModel> : Android.Support.V4.App.Fragment
	{
		public MvcFragmentView()
		{
			Controller = MvcManager.Instance.GetController<TModel>();
		}

		public IMvcController Controller { get; set; }

		public TModel Model { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Initialize(Controller.Parameters ?? new Dictionary<string, object>());
		}

		/// <summary>
		/// Overrides should call base so that Model is set.
		/// </summary>
		public virtual void Initialize(Dictionary<string, object> parameters)
		{
			Controller.Initialize(parameters);
			Model = (TModel)Controller.GetModel();
		}
	}
}
