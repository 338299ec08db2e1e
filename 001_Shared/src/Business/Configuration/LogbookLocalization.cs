/*
 * Holds fixed English message texts that the server reports, mostly for invalid input and missing
 * permission, plus the name of a default region.
 */
namespace Eclipse.Logbook.Configuration
{
    /// <summary>
    /// The server's messages.
    /// </summary>
    public static class LogbookLocalization
    {
        public const string InvalidDevice = "Invalid device.";
        public const string InvalidPIN = "Invalid PIN.";
        public const string InvalidSerialNumber = "Invalid serial number.";
        public const string InvalidVehicle = "Invalid vehicle.";
        public const string InvalidCompany = "Invalid company.";
        /// <summary>
        /// PersonModel.Save throws this when a nonzero PersonId finds no writable person.
        /// </summary>
        public const string InsufficientPermission = "Insufficient permission.";
        public const string DeviceNotInstalled = "The device is not installed in a vehicle.";
        public const string EmailInUse = "That email address is already in use.";
        public const string DefaultRegionName = "Default";
    }
}
