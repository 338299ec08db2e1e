/*
 * Runs the truck and device activation flow, drawing on the web session's device, vehicle and
 * firmware records. PickADestinationAsync compares the entered truck number and VIN with those
 * records to choose the next activation page, and AddTruckAsync or UpdateTruckAsync then write
 * vehicle records. DownloadFirmwareAsync picks a firmware version, downloads the file and installs
 * the device on the truck; UpdateFirmwareOnDeviceAsync later writes that version back to the
 * device record. The FirmwareVersion property is the state these steps share: it is set by
 * DownloadFirmwareAsync or LoadSettings, and FirmwareFullPath is only meaningful once it is set.
 * User input and firmware details persist in the database's "Activate" section, and certified
 * commands persist as JSON in a local file.
 */
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Web;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Eclipse.Plugin.FileSystem;
using Eclipse.Plugin.Network;
using Newtonsoft.Json;
using OpenNETCF.IoC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>
    /// Each Promise-returning method does its work inside the Promise delegate and reports the
    /// outcome through signal.Set, often as a message string where an empty string means success.
    /// </summary>
    public class ActivateScoutController : MvcController<ActivateScoutModel>
    {
        private Eclipse.Plugin.Logging.ILogger logger;
        private const string logTag = "activate";

        /// <summary>
        /// Each template has one {0} slot for string.Format; for example, UseExistingVinTemplate
        /// with VIN X yields "X (on file)". The truck and VIN pairs are used to prompt for a choice
        /// after a mismatch.
        /// </summary>
        public const string TruckAlreadyWithVinTemplate = "Our records show truck {0} has a different VIN. Select the correct VIN for this truck:";
        public const string UseExistingVinTemplate = "{0} (on file)";
        public const string UseNewVinTemplate = "{0} (corrected)";

        public const string VinAlreadyWithTruckTemplate = "That VIN is currently associated with a different truck number. Select the correct truck for VIN {0}:";
        public const string UseExistingTruckTemplate = "{0} (on file)";
        public const string UseNewTruckTemplate = "{0} (corrected)";

        /// <summary>
        /// The logger is fetched before base initialization so it is already set for any work that
        /// base.Initialize triggers.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            logger = ServiceLocator.Logger;
            base.Initialize(parameters);
        }

        /// <summary>
        /// Clearing the cached home controller means any later use of HomeScreenController resolves
        /// it again through MvcManager.
        /// </summary>
        public override void Dispose()
        {
            logger = null;

            _homeScreenController = null;

            base.Dispose();
        }

        private HomeScreenController _homeScreenController;
        /// <summary>
        /// Lazily resolves the controller registered for HomeScreenModel, caches it on first use,
        /// and casts it to the concrete type.
        /// </summary>
        private HomeScreenController HomeScreenController
        {
            get
            {
                if (_homeScreenController == null)
                {
                    _homeScreenController = (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
                }
                return _homeScreenController;
            }
        }
        private HomeScreenModel HomeScreenModel
        {
            get
            {
                return (HomeScreenModel)HomeScreenController.GetModel();
            }
        }

        // INTERNET HEALTH
        public bool IsConnectedToInternet
        {
            get
            {
                // Resolves the IWifiBoss service on every read rather than caching it, so each
                // read reflects the current connection state.
                return RootWorkItem.Instance.Services.Get<IWifiBoss>().IsConnectedToInternet;
            }
        }


        /// <summary>
        /// Takes care of getting the device, firmware, and download the actual firmware file
        /// </summary>
        public Promise<string> DownloadFirmwareAsync(string truckNumber, string truckVin, string devicePin, string deviceSerialNumber)
        {
            // Resolves to an empty string on success and to an error message otherwise. The device
            // must match both serial number and PIN.
            return new Promise<string>(signal =>
            {
                var devices = LogbookWebSession.Devices().Where(d => d.SerialNumber == deviceSerialNumber && d.PIN == devicePin).ToList();
                if (devices == null || devices.Count == 0)
                {
                    signal.Set("No Device found");
                    return;
                }

                // A pending firmware takes priority over the installed one. For example,
                // PendingFirmware "" with FirmwareVersion "2.1" selects "2.1".
                var version = devices[0].PendingFirmware;
                if (string.IsNullOrEmpty(version))
                {
                    version = devices[0].FirmwareVersion;
                }
                // FirmwareVersion must be set before the download, because FirmwareFullPath builds
                // the target file name from it.
                FirmwareVersion = version;

                var firmwares = LogbookWebSession.Firmware().Where(f => f.Version == version).ToList();
                if (firmwares == null || firmwares.Count == 0)
                {
                    signal.Set("No firmware version specified. (Serial: " + deviceSerialNumber + ", Version: " + version + ")");
                    return;
                }

                try
                {
                    // The URL is the session's base URL, then "files/", then the firmware's
                    // StorageId. Any exception is turned into a message instead of propagating.
                    WebFiles.Download(LogbookWebSession.BaseUrl + "files/" + firmwares[0].StorageId, FirmwareFullPath);
                }
                catch (Exception e)
                {
                    signal.Set("Error downloading firmware: " + e.Message);
                    return;
                }

                // Persisting the version lets LoadSettings restore FirmwareVersion later, and the
                // checksum is stored alongside it.
                LogbookDatabase.Set("Activate", "FirmwareVersion", FirmwareVersion);
                LogbookDatabase.Set("Activate", "FirmwareCrc", firmwares[0].Checksum);



                // The vehicle is looked up by VIN alone. The device is then installed on that
                // vehicle using the device's recorded serial number and the entered PIN.
                var truck = LogbookWebSession.Vehicles().Where(v => v.VIN == truckVin).ToList().FirstOrDefault();
                LogbookWebSession.InstallDevice(truck.Id, devices[0].SerialNumber, devicePin).Execute();

                // Set the devices version.
                devices[0].FirmwareVersion = version;
                // The device record is saved with the selected version as its FirmwareVersion.
                LogbookWebSession.Devices().Save(devices[0]).Execute();

                signal.Set("");

            });
        }

        public string FirmwarePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// The file name is the version followed by ".hex", inside the application data folder; for
        /// example, version "2.1" gives "&lt;appdata&gt;/2.1.hex".
        /// </summary>
        public string FirmwareFullPath
        {
            get
            {
                return Path.Combine(FirmwarePath, FirmwareVersion + ".hex");
            }
        }
        public bool IsFirmwareDownloaded
        {
            get
            {
                return File.Exists(FirmwareFullPath);
            }
        }
        /// <summary>
        /// Deletes the file for the current FirmwareVersion, and only when it exists.
        /// </summary>
        public void DeleteFirmwareFile()
        {
            if (File.Exists(FirmwareFullPath))
            {
                File.Delete(FirmwareFullPath);
            }
        }

        /// <summary>
        /// Requests the verify, config, flash and detach commands in that order, each executed in
        /// turn, and resolves with all four together.
        /// </summary>
        public Promise<CertifiedEldCommands> RequestInstallFirmwareCertifiedCommandsAsync(string companyAuthority, string companyPublicNumber, string truckNumber, string truckVin, string deviceSerialNumber, string devicePin, string busType)
        {
            return new Promise<CertifiedEldCommands>(signal =>
            {
                var certifiedEldCommands = new CertifiedEldCommands();
                certifiedEldCommands.Verify = LogbookWebSession.RequestEldVerifyCommand(deviceSerialNumber, devicePin, truckNumber).Execute();
                // The config command carries an SSID built from the truck number and the company
                // authority and public number, plus the bus type.
                certifiedEldCommands.Config = LogbookWebSession.RequestEldConfigCommand(deviceSerialNumber, devicePin, SsidHelper.BuildStandardSsid(truckNumber, companyAuthority, companyPublicNumber), busType).Execute();
                certifiedEldCommands.Flash = LogbookWebSession.RequestEldFlashCommand(deviceSerialNumber, devicePin).Execute();
                certifiedEldCommands.Detach = LogbookWebSession.RequestEldDetachCommand(deviceSerialNumber, devicePin).Execute();

                signal.Set(certifiedEldCommands);
            });
        }


        /// <summary>
        /// Take what the user has typed so far and put it in the on-disk snap shot.
        /// </summary>
        public void MakeSnapshot(ActivateUserInput userInput)
        {
            // RetrieveSnapshot reads the same five keys from the same "Activate" section, so the
            // two methods must stay in step.
            LogbookDatabase.Set("Activate", "TruckNumber", userInput.TruckNumber);
            LogbookDatabase.Set("Activate", "TruckVin", userInput.TruckVin);
            LogbookDatabase.Set("Activate", "DeviceSerialNumber", userInput.DeviceSerialNumber);
            LogbookDatabase.Set("Activate", "DevicePin", userInput.DevicePin);
            LogbookDatabase.Set("Activate", "BusType", userInput.BusType);
        }


        /// <summary>
        /// retrieve the snap shot from the on disk databse and put it into the model.
        /// </summary>
        public ActivateUserInput RetrieveSnapshot()
        {
            // Missing keys fall back to empty strings, except BusType, which defaults to "9".
            var userInput = new ActivateUserInput()
            {
                TruckNumber = LogbookDatabase.Get<string>("Activate", "TruckNumber", ""),
                TruckVin = LogbookDatabase.Get<string>("Activate", "TruckVin", ""),
                DeviceSerialNumber = LogbookDatabase.Get<string>("Activate", "DeviceSerialNumber", ""),
                DevicePin = LogbookDatabase.Get<string>("Activate", "DevicePin", ""),
                BusType = LogbookDatabase.Get<string>("Activate", "BusType", "9")
            };

            return userInput;

        }

        public void SaveCertifiedCommands(CertifiedEldCommands certifiedCommands)
        {
            // Commands are stored as serialized JSON in "Temp.stg", and each save replaces what
            // the previous one wrote.
            var jsonPersister = new LocalFile();

            // Persist the settings
            jsonPersister.Write("Temp.stg", "",
                                JsonConvert.SerializeObject(certifiedCommands));
        }

        public CertifiedEldCommands LoadCertifiedCommands()
        {
            var jsonPersister = new LocalFile();

            var json = jsonPersister.ReadOrDefault("Temp.stg", "");

            // Returns null when the file is absent or empty, so callers can tell that no commands
            // are stored.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<CertifiedEldCommands>(json);
        }

        public void DeleteCertifiedCommands()
        {
            var jsonPersister = new LocalFile();

            // Removes the same "Temp.stg" file that SaveCertifiedCommands writes.
            jsonPersister.Delete("Temp.stg", "");
        }

        /// <summary>
        /// Resolves true only if a device matches both serial number and PIN, and in that case
        /// records the serial number under "Current".
        /// </summary>
        public Promise<bool> ValidateSerialNumberAsync(string serialNumber, string pin)
        {
            return new Promise<bool>(signal =>
            {
                var devices = LogbookWebSession.Devices().Where(d => d.SerialNumber == serialNumber && d.PIN == pin).ToList();
                if (devices == null || devices.Count == 0)
                {
                    signal.Set(false);
                }
                else
                {
                    LogbookDatabase.Set("Current", "SerialNumber", serialNumber);


                    signal.Set(true);
                }
            });
        }

        /// <summary>
        /// Chooses the next activation page from how the entered truck number and VIN match
        /// existing vehicles, together with the linked device's install and firmware state.
        /// </summary>
        public Promise<NavigateDestination> PickADestinationAsync(string truckNumber, string truckVin, string serialNumber)
        {
            return new Promise<NavigateDestination>(signal =>
            {
                var navigateDestination = new NavigateDestination();
                // The query matches number OR VIN, so two or more results mean the number and the
                // VIN each belong to different vehicles.
                var trucks = LogbookWebSession.Vehicles().Where(t => t.Number == truckNumber || t.VIN == truckVin).ToList();
                if (trucks == null || trucks.Count == 0)
                {
                    navigateDestination.Destination = ActivatePages.Add;
                }
                else if (trucks.Count == 1)
                {
                    // One vehicle matching both fields is the normal path; the branches that
                    // follow decide between Download, Upgrade, Attached and Done.
                    if (trucks[0].Number == truckNumber && trucks[0].VIN == truckVin)
                    {
                        // A vehicle with an empty DeviceId has no device linked yet, so firmware
                        // download comes next.
                        if (trucks[0].DeviceId == string.Empty)
                        {
                            navigateDestination.Destination = ActivatePages.Download;
                        }
                        else
                        {
                            // We have a device.
                            var deviceId = trucks[0].DeviceId;
                            var devices = LogbookWebSession.Devices().Where(d => d.Id == deviceId).ToList();
                            if (devices == null || devices.Count == 0)
                            {
                                navigateDestination.Destination = ActivatePages.Done;
                                navigateDestination.ErrorMessage = "The serial number was unexpectedly not found for the truck.";
                                navigateDestination.Success = false;
                                signal.Set(navigateDestination);
                                return;
                            }

                            var device = devices[0];
                            // The install check uses the entered serial number, not the serial of
                            // the vehicle's linked device.
                            if (LogbookWebSession.IsDeviceInstalledAsync(serialNumber).Execute())
                            {
                                if (device.FirmwareVersion == null)
                                {
                                    navigateDestination.Destination = ActivatePages.Download;
                                }
                                else if (device.PendingFirmware != null && device.FirmwareVersion != device.PendingFirmware)
                                {
                                    navigateDestination.Destination = ActivatePages.Upgrade;
                                }
                                else
                                {
                                    navigateDestination.Destination = ActivatePages.Attached;
                                }
                            }
                            else
                            {
                                navigateDestination.Destination = ActivatePages.Download;
                            }
                        }
                    }
                    else if (trucks[0].Number != truckNumber)
                    {
                        navigateDestination.Destination = ActivatePages.Update;
                        navigateDestination.IsTruckNumberMismatch = true;
                        navigateDestination.ExistingTruckNumber = trucks[0].Number;
                        navigateDestination.YouSaidTruckNumber = truckNumber;
                    }
                    else
                    {
                        // Otherwise the truck number matched and the VIN differs, so the user
                        // chooses which VIN is correct.
                        navigateDestination.Destination = ActivatePages.Update;
                        navigateDestination.IsVinMismatch = true;
                        navigateDestination.ExistingVin = trucks[0].VIN;
                        navigateDestination.YouSaidVin = truckVin;
                    }
                }
                else if (trucks.Count >= 2)
                {
                    navigateDestination.Success = false;
                    navigateDestination.ErrorMessage = "The truck number and VIN do no match. Both have been used on other vehicles. Check your entries. If they are correct, contact your carrier to have them make corrections.";
                    navigateDestination.Destination = ActivatePages.Done;
                }

                signal.Set(navigateDestination);
            });
        }


        /// <summary>
        /// Adds a new truck
        /// </summary>
        /// <param name="truckNumber"></param>
        /// <param name="vin"></param>
        /// <returns>String of error message, or empty string if no error.</returns>
        public Promise<string> AddTruckAsync(string truckNumber, string vin, string serialNumber, int distanceUnitType)
        {
            // Resolves to an empty string on success and to an error message when the serial
            // number is unknown.
            return new Promise<string>(signal =>
            {
                // Logs in as the device when the session is not authenticated, before any record
                // lookups.
                if (!LogbookWebSession.IsAuthenticated)
                {
                    LogbookWebSession.LoginAsDeviceAsync().Execute();
                }

                // Get the device id.
                var devices = LogbookWebSession.Devices().Where(d => d.SerialNumber == serialNumber).ToList();
                var device = devices.FirstOrDefault();
                if (device == null)
                {
                    signal.Set("Unable to find record of your serial number [" + serialNumber + "]. Contact technical support.");
                    return;
                }

                DistanceUnitTypes distanceUnitTypes = DistanceUnitTypes.Miles;
                // Only 1 selects kilometers; any other value, such as 0 or 2, leaves miles.
                if (distanceUnitType == 1)
                {
                    distanceUnitTypes = DistanceUnitTypes.Kilometers;
                }

                // The new vehicle starts now in UTC and is linked to the device found by serial
                // number.
                LogbookWebSession.Vehicles().Save(new VehicleModel
                {
                    StartDate = CurrentTime.UtcNow,
                    Number = truckNumber,
                    VIN = vin,
                    DistanceUnitType = distanceUnitTypes,
                    DeviceId = device.Id
                }).Execute();

                // Success
                signal.Set("");
            });
        }

        public Promise<string> UpdateTruckAsync(string truckNumber, string vin, string serialNumber, int distanceTypeUnit)
        {
            return new Promise<string>(signal =>
            {
                // Get the device id.
                var devices = LogbookWebSession.Devices().Where(d => d.SerialNumber == serialNumber).ToList();
                var device = devices.FirstOrDefault();
                if (device == null)
                {
                    signal.Set("Unable to find record of your serial number [" + serialNumber + "]. Contact technical support.");
                    return;
                }

                // Takes the first vehicle matching either field, then overwrites both its number
                // and its VIN with the entered values and links it to the device.
                var vehicles = LogbookWebSession.Vehicles().Where(v => v.Number == truckNumber || v.VIN == vin).ToList();
                var vehicle = vehicles.FirstOrDefault();
                if (vehicle == null)
                {
                    signal.Set("Unable to find record of truck [" + truckNumber + "] or VIN [" + vin + "]. Contact technical support");
                    return;
                }

                vehicle.Number = truckNumber;
                vehicle.VIN = vin;
                vehicle.DeviceId = device.Id;
                LogbookWebSession.Vehicles().Save(vehicle).Execute();

                // Success
                signal.Set("");
            });
        }

        public Promise<bool> DetachEldAsync(string serialNumber, string pin, string truckNumber, string vin)
        {
            // Resolves true when the uninstall record returned by the session has an EndDate set.
            return new Promise<bool>(signal =>
            {
                var installationModel = LogbookWebSession.UninstallDevice(serialNumber, pin).Execute();
                signal.Set(installationModel.EndDate != null);
            });
        }

        /// <summary>
        /// Restores the FirmwareVersion persisted by DownloadFirmwareAsync, or an empty string when
        /// none is stored. Call this before relying on FirmwareFullPath in a new session.
        /// </summary>
        public void LoadSettings()
        {
            FirmwareVersion = LogbookDatabase.Get<string>("Activate","FirmwareVersion","");
        }

        public Promise<bool> UpdateFirmwareOnDeviceAsync(string serialNumber, string pin)
        {
            return new Promise<bool>(signal =>
            {
                // Give the bluetooth process plenty of time to restart the device correctly.
                Thread.Sleep(7000);

                // Get the device
                var devices = LogbookWebSession.Devices().Where(each => each.SerialNumber == serialNumber && each.PIN == pin).ToList();
                if (devices == null || devices.Count == 0)
                {
                    signal.Set(false);
                }
                else
                {
                    // The lookup uses the PIN exactly as entered, but the saved record stores it
                    // uppercased. Clearing PendingFirmware and setting FirmwareVersion marks the
                    // device as being on the downloaded version.
                    devices[0].PIN = pin.ToUpper();
                    devices[0].PendingFirmware = null;
                    devices[0].FirmwareVersion = FirmwareVersion;

                    var device = devices[0];
                    LogbookWebSession.Devices().Save(device).Execute();

                    signal.Set(true);
                }

            });
        }

        public string CleanVin(string vin)
        {
            var convertVIN = vin.ToUpper();
            return convertVIN;
        }

        /// <summary>
        /// Returns null when the VIN is valid and an error message otherwise. The length is checked
        /// before the letters.
        /// </summary>
        public string ValidateVin(string vin)
        {
            // clean the vin up to uppercase
            vin = CleanVin(vin);

            if (vin.Length != 17)
            {
                return "VIN must be 17 characters long.";
            }

            // Because the VIN is uppercased first, a lowercase "i", "o" or "q" is rejected the
            // same way as the uppercase letter.
            if (vin.Contains("I") || vin.Contains("O") || vin.Contains("Q"))
            {
                return "VIN cannot contain the letters 'I', 'O' or 'Q'";
            }

            return null;
        }

        /// <summary>
        /// Returns null when valid. An empty or null number is rejected; "12345678" passes, and
        /// "123456789" fails the eight-character limit.
        /// </summary>
        public string ValidateTruckNumber(string truckNumber)
        {
            if (string.IsNullOrEmpty(truckNumber))
            {
                return "Truck Number is required.";
            }

            if (truckNumber.Length > 8)
            {
                return "Truck Number must be 8 characters or fewer.";
            }

            return null;
        }

    }

}
