/*
 * Holds a DayReviewModel that is created in Initialize and disposed with the controller. The home
 * screen controller is looked up from MvcManager on first access and cached until Dispose clears
 * it.
 */
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Mvc;
using OpenNETCF.IoC;
using System.Collections.Generic;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Application.Controller
{
    public class DayReviewController : MvcController<DayReviewModel>
    {
        private const string logTag = "logbook.dayreviewcontroller";

        HomeScreenController _homeScreenController;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            Model = new DayReviewModel();
        }
        public override void Dispose()
        {
            _homeScreenController = null;
            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }
            base.Dispose();
        }


        /// <summary>
        /// The cast throws if the controller registered for HomeScreenModel is not a
        /// HomeScreenController.
        /// </summary>
        HomeScreenController HomeScreenController { get { if (_homeScreenController == null)_homeScreenController = (HomeScreenController)Eclipse.Mvc.MvcManager.Instance.GetController<HomeScreenModel>(); return _homeScreenController; } }
        HomeScreenModel HomeScreenModel { get { return HomeScreenController.Model; } }
    }
}
