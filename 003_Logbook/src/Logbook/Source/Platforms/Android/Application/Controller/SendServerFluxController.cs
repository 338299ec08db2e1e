using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Types;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin.Network;
using Eclipse.Plugin.Security;
using OpenNETCF.IoC;
using Eclipse.Logbook.Services;
using Eclipse.Logbook.Application.Models.Login;
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Application.Models;

namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>
    /// Occurs when a report is submitted to the Authority.
    /// </summary>
    public class SubmitFluxEventArgs : EventArgs
    {
        /// <summary>
        /// Receipt, message and exception may each be null. The shorter overloads pass null for
        /// what they omit.
        /// </summary>
        public SubmitFluxEventArgs(FluxSubmitReceipt receipt, string errorMessage, Exception exception)
        {
            FluxSubmitReceipt = receipt;
            ErrorMessage = errorMessage;
            Exception = exception;
        }

        public SubmitFluxEventArgs(FluxSubmitReceipt receipt) : this(receipt, null, null)
        {

        }

        public SubmitFluxEventArgs(FluxSubmitReceipt receipt, string errorMessage) : this(receipt, errorMessage, null)
        {

        }

        /// <summary>
        /// exception must not be null. Its Message is read while chaining, so null throws before
        /// the body runs.
        /// </summary>
        public SubmitFluxEventArgs(FluxSubmitReceipt receipt, Exception exception) : this(receipt, exception.Message, exception)
        {

        }

        /// <summary>
        /// Gets the flux submit receipt.
        /// </summary>
        /// <value>The flux submit receipt.</value>
        public FluxSubmitReceipt FluxSubmitReceipt { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; private set; }

    }

    /// <summary>
    /// Defines the flux submission controller.  Used down in the advanced screens to allow the driver to decide
    /// when to submit.
    /// </summary>
    public class SendServerFluxController : MvcController<SendServerFluxModel>
    {
        private ILogger logger;
        private const string logTag = "logbook.sendserverfluxcontroller";

        /// <summary>
        /// Initializes the controller
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            logger = ServiceLocator.Logger;

            base.Initialize(parameters);

            // Removing first keeps the handler attached once even if Initialize runs again.
            // Removing a handler that is not attached does nothing.
            LogbookWebSession.Error -= LogbookWebSession_Error;
            LogbookWebSession.Error += LogbookWebSession_Error;
        }


        void LogbookWebSession_Error(Exception obj)
        {
        }

        /// <summary>
        /// Releases all of the unmanaged resources used by the controller.
        /// </summary>
        public override void Dispose()
        {
            // LogbookWebSession is static, so its event would keep this controller reachable until
            // the handler is removed.
            LogbookWebSession.Error -= LogbookWebSession_Error;

            // Cleared fields make the lazy getters look the objects up again if used after
            // Dispose.
            _homeScreenController = null;
            _fluxRepository = null;

            logger = null;

            base.Dispose();
        }

        /// <summary>
        /// Gets the home screen controller.
        /// </summary>
        /// <value>The home screen controller.</value>
        private HomeScreenController _homeScreenController;
        /// <summary>
        /// Looked up on first use and cached. A null result is not kept, so the lookup repeats on
        /// the next access.
        /// </summary>
        private HomeScreenController HomeScreenController
        {
            get
            {
                if (_homeScreenController == null)
                {
                    _homeScreenController = (HomeScreenController) MvcManager.Instance.GetController<HomeScreenModel>();
                }
                return _homeScreenController;
            }
        }

        private EobrFluxRepository _fluxRepository;
        private EobrFluxRepository FluxRepository
        {
            get
            {
                if (_fluxRepository == null)
                {
                    // Shares the repository registered with RootWorkItem, cached after the first
                    // successful lookup.
                    _fluxRepository = RootWorkItem.Services.Get<EobrFluxRepository>();
                }
                return _fluxRepository;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we are in demo mode or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is demo mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsDemoMode
        {
            // Only the presence of the "DemoMode" item matters; its value is never read.
            get { return RootWorkItem.Items.Contains("DemoMode"); }
        }

        /// <summary>
        /// Gets whether the device is connected to the internet.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected to internet; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnectedToInternet
        {
            get { return RootWorkItem.Instance.Services.Get<IWifiBoss>().IsConnectedToInternet; }
        }

        /// <summary>
        /// Gets the most recent date/time we successfully submitted a packet.
        /// </summary>
        /// <value>
        /// The submit packet date/time.
        /// </value>
        public DateTime SubmitPacketDateTime
        {
            // Yields DateTime.MinValue when no submit time has been stored.
            get { return LogbookDatabase.Get<DateTime>("Submit", "SubmitPacketDateTime", DateTime.MinValue); }
        }


        /// <summary>
        /// Submits the new data to server.  This will happen as a button click action.  The button
        /// on the UI should already be disabled by the time we get here.
        /// </summary>
        /// <param name="completeAction"> Action to invoke when complete.</param>
        /// <returns>the fibre</returns>
        public Promise<FluxSubmitReceipt> SubmitNewDataToServer(Action<FluxSubmitReceipt, string> completeAction)
        {
            // Every exit calls completeAction once and then sets the signal. The receipt is null
            // on every path except success, and completeAction must not be null.
            return new Promise<FluxSubmitReceipt>(signal =>
            {
                // if we are in demo mode, just get out.
                //
                if (RootWorkItem.Items.Contains("DemoMode"))
                {
                    completeAction(null, "Demo mode success.");
                    signal.Set(null);
                    return;
                }

                // Load the submit packet to see if we have anything
                //
                AppHelperBase.Logger.StartTask("logbook.LoadSubmitPackage");
                string submitPacket = FluxRepository.GetSubmitPacket();
                AppHelperBase.Logger.EndTask("logbook.LoadSubmitPackage");

                // Send nothing if no new information exists, so the server is not
                // cluttered with meaningless packets.
                //
                if (submitPacket == "")
                {
                    completeAction(null, "Nothing new to submit.");
                    signal.Set(null);
                    return;
                }

                AppHelperBase.Logger.StartTask("logbook.Submit");
                var result = Submit(submitPacket).Execute();
                AppHelperBase.Logger.EndTask("logbook.Submit");

                // Did we bomb out while parsing flux?
                //
                if (result == null)
                {
                    AppHelperBase.Logger.Error(logTag, "Error Submitting: no result was returned from server.");
                    completeAction(null, "Error Submitting: no result was returned from server.");
                    signal.Set(null);
                    return;
                }

                var receiptToSave = result;
                // The receipt records the truck number current at submit time, not the one when
                // the data was logged.
                SubmitReceipt receipt = SubmitReceipt.FromFluxSubmitReceipt(receiptToSave, HomeScreenController.CurrentTruckNumber);
                AppHelperBase.Logger.StartTask("logbook.SaveReceiptToDb");
                LogbookDatabase.SaveSubmitReceipt(receipt);
                AppHelperBase.Logger.EndTask("logbook.SaveReceiptToDb");

                // The packet is deleted only after the receipt is saved. If an earlier step
                // throws, the packet stays and is sent again next time.
                FluxRepository.DeleteSubmitPacket();

                completeAction(receiptToSave, "Submit Successful");
                signal.Set(receiptToSave);
            });

        }

        /// <summary>
        /// Submits the flux content to the LogbookWebSession.  This call is asynchronous and returns a promise
        /// that will yield the response to the call when it's done.  For example:
        /// 
        /// <code>
        /// var toSubmit = "&lt;VerifiableRecord&gt&lt;EOBR&gt&lt;Tractor&gt....&lt;/Tractor&gt;&lt;/EOBR&gt;&lt;/VerifiableRecord&gt;";
        /// var response = Submit(toSubmit).Execute();
        /// 
        /// </code>
        /// </summary>
        /// <param name="fluxContent">Content of the flux.</param>
        /// <returns></returns>
        private static Promise<FluxSubmitReceipt> Submit(string fluxContent)
        {
            // Returns the promise without running it; callers run it with Execute.
            return LogbookWebSession.ParseFlux(fluxContent);
        }
    }
}
