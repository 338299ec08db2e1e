/*
 * Builds an FmcsaDocument for a date range and hands it back to the caller. The driver, truck
 * number, Flux and timezone come from the home screen's model, and vehicles and driver credentials
 * come from the logbook database. A new FmcsaTranslator combines them, and the result is stored on
 * this controller's model as well as returned.
 */
using System;
using Eclipse.Logbook.Application.Controller;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Core.FmcsaTranslator;
using Eclipse.Logbook.Core.FmcsaTranslator.Output;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Platform.Data;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Mvc;
using Eclipse.Plugin.Logging;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Platform.Application.Controller
{
    public class RodsOutputController : MvcController<RodsOutputModel>
    {
        private const string logTag = "comm";
        private ILogger Logger;

        public RodsOutputController()
        {
            Model = new RodsOutputModel();
        }

        /// <summary>
        /// This is resolved through the MvcManager singleton on every access, so it reflects
        /// whichever controller is registered at call time. The cast throws if that controller is
        /// of another type.
        /// </summary>
        private HomeScreenController HomeScreenController => (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();

        private HomeScreenModel HomeScreenModel => (HomeScreenModel)HomeScreenController.GetModel();

        private FmcsaTranslator translator { get; set; }

        public FmcsaDocument GenerateFmcsaDocument(DateTime from, DateTime to)
        {
            // A new translator is built on each call from the home screen's current Flux.
            translator = new FmcsaTranslator(HomeScreenModel.Flux);

            var vehicles = LogbookDatabase.GetAll<Vehicle>();
            var driverCredentials = LogbookDatabase.GetAllDriverCredentials();
            var additionalNotes = "";

            // from and to are read as local times in the home screen's timezone and converted to
            // UTC. The generation time is the current UTC time, and the notes are empty.
            Model.Document = translator.Generate(HomeScreenModel.Driver, HomeScreenModel.TruckNumber, CurrentTime.UtcNow, CurrentTime.LocalToUtc(from, HomeScreenModel.Timezone), CurrentTime.LocalToUtc(to, HomeScreenModel.Timezone), vehicles, driverCredentials, additionalNotes);
            return Model.Document;
        }
    }
}
