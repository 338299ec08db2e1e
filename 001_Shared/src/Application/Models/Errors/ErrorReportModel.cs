/*
 * Error report sent by an application: app name and version, UTC timestamp, exception message and
 * stack trace, OS, CLR and hardware details, user and device id. DatabaseFile is typed object, so
 * it can hold any value.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Errors
{
    public class ErrorReportModel
    {
        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public DateTime TimestampUtc { get; set; }

        public string ExceptionMessage { get; set; }

        public string StackTrace { get; set; }

        public string ErrorDetails { get; set; }

        public string OsVersion { get; set; }

        public string ClrVersion { get; set; }

        public string HardwareDetails { get; set; }

        public string ScoutDeviceId { get; set; }

        public string User { get; set; }

        public object DatabaseFile { get; set; }

        public string PersonalHistoryFlux { get; set; }

        public string ScoutFlux { get; set; }
    }
}
