using System.Collections.Generic;
using Android.OS;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Application
{
	/// <summary>
	/// A dialog fragment bound to the controller MvcManager holds for its model type (bound already in the constructor).
	/// </summary>
	public class MvcDialogFragmentView<TModel> : DialogFragmentBase
	{
		public MvcDialogFragmentView()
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

		public virtual void Initialize(Dictionary<string, object> parameters)
		{
			Controller.Initialize(parameters);
			Model = (TModel)Controller.GetModel();
		}
	}
}
