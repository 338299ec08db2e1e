/*
 * Gives the timeline screen an empty TimelineModel and a parameterless audit. Each instance relays
 * the home screen controller's AuditCompleted to its own subscribers, so the audit's outcome
 * arrives only through that event.
 */
using System;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Types;
using Eclipse.Mvc;

namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>
    /// The timeline screen's controller: audits through the home screen's controller and passes its results on.
    /// </summary>
    public class TimelineController : MvcController<TimelineModel>
    {
        private readonly HomeScreenController homeScreenController;

        public TimelineController(HomeScreenController homeScreenController)
        {
            this.homeScreenController = homeScreenController;
            Model = new TimelineModel();
            // The lambda captures this and is never detached, so the home controller keeps each
            // TimelineController reachable, and each new instance adds one more relay.
            homeScreenController.AuditCompleted += (sender, e) =>
            {
                // With no subscribers the event is null, and invoking it would throw
                // NullReferenceException.
                if (AuditCompleted != null)
                    AuditCompleted(sender, e);
            };
        }

        public event EventHandler<AuditEventArgs> AuditCompleted;

        public void Audit()
        {
            homeScreenController.Audit(CurrentTime.UtcNow, true, true, true);
        }
    }
}
