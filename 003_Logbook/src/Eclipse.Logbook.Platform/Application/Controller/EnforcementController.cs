/*
 * Controller whose initialization first runs the base setup with the given parameters and then
 * replaces its model with a fresh EnforcementModel.
 */
using System.Collections.Generic;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Platform.Application.Controller
{
    public class EnforcementController : MvcController<EnforcementModel>
    {
        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            Model = new EnforcementModel();
        }
    }
}
