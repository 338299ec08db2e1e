/*
 * Manages a driver's link to a truck through the logbook web session: logging in, finding a truck
 * by number, and checking, creating and ending the driver's open truck assignments. It also
 * fetches the driver's personal history. The Promise-returning methods each run web-session
 * requests inside the promise body, block on Execute, and hand the value to the signal. An
 * assignment counts as open while its EndDate is null; joining writes a StartDate and releasing
 * stamps an EndDate, both from CurrentTime.UtcNow. Initialize must run first, because it builds
 * the model and copies the driver credential from the home screen controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Application.Models.Session;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Mvc;
using Eclipse.Plugin.Logging;
using Eclipse.Logbook.Application.Models.Login;
using Newtonsoft.Json;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Types;
using System.Threading;
using Eclipse.Logbook.Services;

namespace Eclipse.Logbook.Application.Controller
{
    public class JoinReleaseTruckController : MvcController<JoinReleaseTruckModel>
    {
        /// <summary>
        /// Initializes the controller
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
            // The cast assumes the controller registered for HomeScreenModel is a
            // HomeScreenController, and its Model must already hold the driver for the next lines
            // to work.
            HomeScreenController = (HomeScreenController) MvcManager.Instance.GetController<HomeScreenModel>();
            Model = new JoinReleaseTruckModel();
            Model.LogbookCredential = HomeScreenController.Model.Driver;
        }

        /// <summary>
        /// Releases all of the unmanaged resources used by the controller.
        /// </summary>
        public override void Dispose()
        {
            HomeScreenController = null;

            // The null check and reset let Dispose run twice without disposing the model again.
            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Gets or sets the home screen controller.
        /// </summary>
        private HomeScreenController HomeScreenController { get; set; }

        /// <summary>
        /// Gets or sets the id of the person that logged in.
        /// </summary>
        private int PersonId { get; set; }

        /// <summary>
        /// Occurs when an error happens.
        /// </summary>
        public event EventHandler<LogbookErrorEventArgs> Error;

        /// <summary>
        /// Raises the <see cref="Error"/> event.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="stackTrace">The stack trace.</param>
        /// <param name="exception">The exception.</param>
        internal void OnError(string errorMessage, string stackTrace, Exception exception)
        {
            // Skipping the call when nobody has subscribed avoids a null reference on the event.
            if (Error != null)
            {
                Error(this, new LogbookErrorEventArgs(errorMessage, stackTrace, exception));
            }
        }

        /// <summary>
        /// Logins the specified company authority.
        /// </summary>
        /// <param name="companyAuthority">The company authority.</param>
        /// <param name="companyPublicNumber">The company public number.</param>
        /// <param name="employeeNumber">The employee number.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public Promise<int> Login(string companyAuthority, string companyPublicNumber, string employeeNumber, string password)
        {
            return new Promise<int>((signal) =>
            {
                var sessionModel = new SessionModel(employeeNumber, companyPublicNumber, password);
                AuthenticationResult authenticationResult = LogbookWebSession.Login(sessionModel).Execute();

                // A missing result or a missing session both count as a failed login, so callers
                // get 0 and PersonId is reset to 0; a nonzero value is the logged-in person's id.
                if (authenticationResult == null || (authenticationResult.Session == null))
                {
                    PersonId = 0;
                    signal.Set(0);
                    return;
                }
                else
                {
                    PersonId = authenticationResult.Session.PersonId;
                    signal.Set(PersonId);
                    return;
                }
            });
        }

        public Promise<VehicleModel> FindTruck(string truckNumber)
        {
            return new Promise<VehicleModel>(signal =>
            {
                // Matching uses exact string equality on the number; with no match FirstOrDefault
                // yields null, and with duplicate numbers the first vehicle wins.
                var checkTruck = LogbookWebSession.Vehicles().Where(each => each.Number == truckNumber).ToList();
                var checkt = checkTruck.FirstOrDefault();
                signal.Set(checkt);
                return;
            });
        }

        public Promise<bool> IsJoinedToAnyTruck(int personId)
        {
            return new Promise<bool>(signal =>
                {
                    // The query already keeps only open assignments, so the first element found
                    // sets true; an empty list gives false.
                    var existing = LogbookWebSession.VehiclePerson().Where(each => each.PersonId == personId
                        && each.EndDate == null)
                        .ToList();
                    foreach (
                        VehiclePersonModel vpm in existing)
                    {
                        if (!vpm.EndDate.HasValue)
                        {
                            signal.Set(true);
                            return;
                        }
                    }
                    signal.Set(false);
                    return;
                });
        }

        public Promise<string> GetCurrentTruck(int personId)
        {
            return new Promise<string>(signal =>
                {
                    // Only the first open assignment is used. An empty string means either no open
                    // assignment or a vehicle id that matches no vehicle.
                    var existing = LogbookWebSession.VehiclePerson().Where(each => each.PersonId == personId
                        && each.EndDate == null)
                        .ToList();
                    foreach (
                        VehiclePersonModel vpm in existing)
                    {
                        if (!vpm.EndDate.HasValue)
                        {
                            int vehicleId = Convert.ToInt32(vpm.VehicleId);
                            var truck = LogbookWebSession.Vehicles().Where(each => each.Id == vehicleId).ToList();
                            if (truck.Count == 0)
                            {
                                signal.Set("");
                                return;
                            }
                            signal.Set(truck[0].Number);
                            return;
                        }
                    }
                    signal.Set("");
                    return;
                });
        }

        public Promise<VehiclePersonModel> JoinTruck(int personId, string vehicleId, string truckNumber)
        {
            return new Promise<VehiclePersonModel>((signal) =>
            {
                DateTime fineTime = CurrentTime.UtcNow;//the server is in UTC time
                // Convert.ToInt32 on the string id throws FormatException for non-numeric text and
                // gives 0 for null.
                var newVehiclePersonModel = new VehiclePersonModel()
                {
                    PersonId = personId,
                    VehicleId = Convert.ToInt32(vehicleId),
                    StartDate = fineTime
                };
                // The model returned by Save replaces the local one, so the caller receives the
                // server's version of the new assignment.
                newVehiclePersonModel = LogbookWebSession.VehiclePerson().Save(newVehiclePersonModel).Execute();

                signal.Set(newVehiclePersonModel);
                return;
            });
        }

        public void SaveTruckNumber(string truckNumber)
        {
            // Overwrites any previous value under section "Current", key "TruckNumber".
            LogbookDatabase.Set("Current", "TruckNumber", truckNumber);
        }

        public Promise<bool> ReleaseTruck(int personId)
        {
            return new Promise<bool>(signal => 
                { 
                    // Every open assignment for the person is closed, each saved in its own
                    // request; if none are open, nothing is sent and the result is still true.
                    var existing = LogbookWebSession.VehiclePerson().Where(each => each.PersonId == personId
                        && each.EndDate == null)
                        .ToList();

                    foreach (
                        VehiclePersonModel vpm in existing)
                    {
                        if (!vpm.EndDate.HasValue)
                        {
                            vpm.EndDate = CurrentTime.UtcNow;
                            LogbookWebSession.VehiclePerson().Save(vpm).Execute();  
                        }
                    }
                    signal.Set(true);
                    return;
                });
        }

        public Promise<string> DownloadPersonalHistory(int driverGlobalId, int personIdForFaking, string truckNumberForFaking)
        {
            return new Promise<string>((signal) =>
            {
                // Waits half a second on the promise's thread before requesting the history.
                Thread.Sleep(500);
                string history = LogbookWebSession.GetPersonHistory().Execute();
                signal.Set(history);
            });
        }
        
        public void SavePersonalHistory(string history, int driverGlobalId)
        {
            // A new repository is created per call; the history is stored under driverGlobalId.
            var repo = new EobrFluxRepository();

            repo.SaveDriverHistory(driverGlobalId, history);
        }
    }
}
