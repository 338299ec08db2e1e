/*
 * Wires the Android logbook's screens into the shared MVC manager. A single AppHelper, built by
 * the static constructor and exposed through Instance, registers each model type with a controller
 * and a view class, then asks the manager to validate the set. The home screen controller is
 * created once and handed to the current-status and timeline controllers, so those three share one
 * object. UnRegisterMvcTypes tears the registrations down by disposing the manager.
 */
using Eclipse.Logbook.Views.Activities;
using Eclipse.Logbook.Views.DialogFragments;
using Eclipse.Logbook.Views.Fragments;
using Eclipse.Mvc;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Mvc.Model;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Platform.Application.Controller;

namespace Eclipse.Logbook
{
    #region AppHElper
    public class AppHelper : AppHelperBase
    {
        /// <summary>
        /// Holds the one helper built by the static constructor; it is typed as the base class, so
        /// callers see only AppHelperBase members.
        /// </summary>
        protected static AppHelperBase instance;

        public static AppHelperBase Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Runs before Instance is first read through AppHelper, so that read returns this object
        /// rather than null.
        /// </summary>
        static AppHelper()
        {
            instance = new AppHelper();
        }

        public override void RegisterMvcTypes()
        {
            // Kept in a local rather than created inline because the current-status and timeline
            // controllers below receive this same instance.
            HomeScreenController homeController = new HomeScreenController();
            // Each AddController and AddView pair ties a model type to the controller that handles
            // it and to the activity or fragment that displays it.
            Eclipse.Mvc.MvcManager.Instance.AddController<HomeScreenModel>(homeController);
            Eclipse.Mvc.MvcManager.Instance.AddView<HomeScreenModel, HomeActivity>();

            Eclipse.Mvc.MvcManager.Instance.AddController<CurrentStatusModel>(new CurrentStatusController(homeController));
            Eclipse.Mvc.MvcManager.Instance.AddView<CurrentStatusModel, CurrentStatusFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<TimelineModel>(new TimelineController(homeController));
            Eclipse.Mvc.MvcManager.Instance.AddView<TimelineModel, TimelineFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<SendServerFluxModel>(new SendServerFluxController());
            Eclipse.Mvc.MvcManager.Instance.AddView<SendServerFluxModel, SendFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<ScoutSessionModel>(new CommunicateWithScoutController());
            Eclipse.Mvc.MvcManager.Instance.AddView<ScoutSessionModel, CommunicateDialogFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<SendServerFluxModel>(new SendServerFluxController());
            Eclipse.Mvc.MvcManager.Instance.AddView<SendServerFluxModel, SendFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<ActivateScoutModel>(new ActivateScoutController());
            Eclipse.Mvc.MvcManager.Instance.AddView<ActivateScoutModel, ActivateFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<SignInModel>(new SignInController());
            Eclipse.Mvc.MvcManager.Instance.AddView<SignInModel, SignInFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<JoinReleaseTruckModel>(new JoinReleaseTruckController());
            Eclipse.Mvc.MvcManager.Instance.AddView<JoinReleaseTruckModel, JoinTruckDialogFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<DayReviewModel>(new DayReviewController());
            Eclipse.Mvc.MvcManager.Instance.AddView<DayReviewModel, DayReviewFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<EnforcementModel>(new EnforcementController());
            Eclipse.Mvc.MvcManager.Instance.AddView<EnforcementModel, EnforcementFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<SupportingDocListModel>(new SupportingDocListController());
            Eclipse.Mvc.MvcManager.Instance.AddView<SupportingDocListModel, SupportingDocListFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<SupportingDocModel>(new SupportingDocController());
            Eclipse.Mvc.MvcManager.Instance.AddView<SupportingDocModel, SupportingDocFragment>();

            Eclipse.Mvc.MvcManager.Instance.AddController<RodsOutputModel>(new RodsOutputController());
            Eclipse.Mvc.MvcManager.Instance.AddView<RodsOutputModel, RodsOutputFragment>();

            // Called only after every pair has been added, so the manager sees the complete
            // registration set.
            Eclipse.Mvc.MvcManager.Instance.Validate();

        }

        public override void UnRegisterMvcTypes()
        {
            // Disposes the manager singleton as a whole instead of removing each pair.
            Eclipse.Mvc.MvcManager.Instance.Dispose();
        }

        public override void CreateSampleData()
        {
            // Only delegates, so the sample data is whatever AppHelperBase creates.
            base.CreateSampleData();
        }


    }
    #endregion
}
