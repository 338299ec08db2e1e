/*
 * Turns duty moments, timeline values, vehicle defects and edit authorizations into pipe-delimited
 * text records. Each record starts with an optional commit timestamp and pipe, a one-character
 * flag, the six-character origin and a record or setting type padded to 10, followed by
 * type-specific fields cut to fixed maximum lengths. The plain ToScoutRecord overloads pick
 * version A, and DateTime.MinValue passed as a timestamp means no prefix is written.
 */
using System;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using System.Globalization;

namespace Eclipse.Logbook.Scout
{
    public static class ScoutRecordExtensions
    {
        const string DutyMomentRecordType = "DUTYCH";

        const string CurrentDutyMomentVersion = "A";
        const string CurrentTimelineVersion = "A";

        public static string RecordOrigin
        {
            get
            {
                // Six characters, "UI_EW" plus one space, so the {n,-6} slots that use it add no
                // further padding.
                return "UI_EW".PadRight(6);
            }
        }

        public static string ToScoutRecord(this DutyMoment dutyMoment, string driverId)
        {
            return ToScoutRecord(dutyMoment, DateTime.MinValue, driverId);
        }

        public static string ToScoutRecord(this DutyMoment dutyMoment, DateTime timestamp, string driverId)
        {
            // A is the newest format. Anything non-A is old.
            return dutyMoment.ToScoutRecordVersionA(timestamp, driverId);
        }

        public static string ToScoutRecordVersionA(this DutyMoment dutyMoment, string driverId)
        {
            return ToScoutRecordVersionA(dutyMoment, DateTime.MinValue, driverId);
        }

        public static string ToScoutRecordVersionA(this DutyMoment dutyMoment, DateTime timestamp, string driverId)
        {
            // Only a real timestamp adds "<condensed timestamp>|" in front; the record itself
            // starts with a space flag.
            var prefix = timestamp == DateTime.MinValue ? "" : (timestamp.ToCondensedTimestampString() + "|");

            // Layout: flag, origin, "DUTYCH" and the driver id each left-aligned to 10 columns, an
            // empty field, version "A", the moment's UTC flux time and the status word.
            return prefix + string.Format(" |{0, -6}|{1, -10}|{2, -10}||{3}|{4}|{5}|",
                    RecordOrigin,
                    DutyMomentRecordType,
                    driverId,
                    CurrentDutyMomentVersion,
                    dutyMoment.TimestampUtc.ToFluxTime(),
                    DutyStatusIntToStr(dutyMoment.DutyStatus, 4)
                );
        }

        public static string ToScoutRecordVersion0(this DutyMoment dutyMoment, string driverId)
        {
            return ToScoutRecordVersion0(dutyMoment, DateTime.MinValue, driverId);
        }

        public static string ToScoutRecordVersion0(this DutyMoment dutyMoment, DateTime timestamp, string driverId)
        {
            var prefix = timestamp != DateTime.MinValue ? (timestamp.ToCondensedTimestampString() + "|") : "";

            // The older layout has no empty field or version, pads the driver id with PadRight,
            // uses the condensed timestamp rather than flux time, and upper-cases the status word.
            return string.Format("{0} |{1}|DUTYCH    |{2}|{3}|{4}|", prefix, RecordOrigin, driverId.PadRight(10), dutyMoment.TimestampUtc.ToCondensedTimestampString(), DutyStatusIntToStr(dutyMoment.DutyStatus, 4).ToUpper());
        }

        static string DutyStatusIntToStr(int dutyStatus, int gridRows)
        {
            // Maps the duty status code to its word; codes outside the listed statuses also give
            // "UNKNOWN".
            switch (dutyStatus)
            {
                case (int)DutyStatuses.Deleted:
                    return "DELETED";
                case (int)DutyStatuses.Unknown:
                    return "UNKNOWN";
                case (int)DutyStatuses.OffDuty:
                    return "OFFDUTY";
                case (int)DutyStatuses.Sleeper:
                    return "SLEEPER";
                case (int)DutyStatuses.Driving:
                    return "DRIVING";
                case (int)DutyStatuses.OnDutyNotDriving:
                    return "ONDUTY";
                default:
                    return "UNKNOWN";
            }
        }

        public static string ToScoutRecord(this TimelineValueBase timelineValue)
        {
            return ToScoutRecord(timelineValue, DateTime.MinValue);
        }

        public static string ToScoutRecord(this TimelineValueBase timelineValue, DateTime committedTimestamp)
        {
            // A is the newest format. Anything non-A is old.
            return timelineValue.ToScoutRecordVersionA(committedTimestamp);
        }

        public static string ToScoutRecordVersionA(this TimelineValueBase timelineValue)
        {
            return ToScoutRecordVersionA(timelineValue, DateTime.MinValue);
        }

        public static string ToScoutRecordVersionA(this TimelineValueBase timelineValue, DateTime committedTimestamp)
        {
            // The commit prefix here uses flux time, unlike the duty moment's condensed timestamp.
            var committedPrefix =
                    committedTimestamp == DateTime.MinValue ? "" : (committedTimestamp.ToFluxTime() + "|");

            string timestampString;

            // An unset timestamp is written as "@" in the 14-column time field.
            if (timelineValue.TimestampUtc == DateTime.MinValue)
                timestampString = "@";
            else
                timestampString = timelineValue.TimestampUtc.ToFluxTime();

            string asterisk;

            // The flag is "*" when the driver global id is zero and a space otherwise; SoftScout
            // tracks star-flagged lines as carry-forwards.
            if (timelineValue.DriverGlobalId == 0)
                asterisk = "*";
            else
                asterisk = " ";

            // Fields are cut to their widths: setting type 10, tractor number 8, value 70; a null
            // tractor number or value becomes empty.
            var settingType = timelineValue.SettingType.Length > 10 ? timelineValue.SettingType.Substring(0, 10) : timelineValue.SettingType;
            // A non-positive global id leaves the 10-column id field blank.
            var globalId = timelineValue.DriverGlobalId > 0 ? timelineValue.DriverGlobalId.ToString(CultureInfo.InvariantCulture) : "";
            var truckNumber = "";

            if(timelineValue.TractorNumber != null)
                truckNumber = timelineValue.TractorNumber.Length > 8 ? timelineValue.TractorNumber.Substring(0, 8) : timelineValue.TractorNumber;

            var value = "";

            if(timelineValue.Value != null)
                value = timelineValue.Value.Length > 70 ? timelineValue.Value.Substring(0, 70) : timelineValue.Value;

            // Example: setting "SUBMIT", id 0, no tractor, timestamp T gives "*|UI_EW |SUBMIT    |
            // |          |A|", then T padded to 14, a pipe and the value.
            return committedPrefix + string.Format(
                "{0}|{1,-6}|{2,-10}|{3,-10}|{4,-10}|{5}|{6,-14}|{7}",
                    asterisk,
                    RecordOrigin,
                    settingType,
                    globalId,
                    truckNumber,
                    CurrentTimelineVersion,
                    timestampString,
                    value
                    );
        }

        public static string ToScoutRecord(this VehicleDefect defect)
        {
            // A commit prefix is written only when CommittedUtc has a value later than
            // DateTime.MinValue.
            var target = (defect.CommittedUtc.HasValue && defect.CommittedUtc.Value > DateTime.MinValue) ? ((defect.CommittedUtc.Value).ToFluxTime() + "|") : "";

            // The flag is "*" while repair is needed and "-" otherwise.
            var asterisk = (defect.Status == VehicleDefectStatus.RepairNeeded) ? "*" : "-";
            var recordType = "DEFECT";
            var version = "A";
            var timestamp = defect.TimestampUtc.ToFluxTime();
            var driverId = defect.ReportingDriverId.ToString(CultureInfo.InvariantCulture);
            // Vehicle number is cut to 8 and description to 60 characters; the record hash sits in
            // the 10-column slot that holds the driver global id in timeline records, and the
            // status goes out as its integer value.
            var truckNumber = defect.VehicleNumber.Length > 8 ? defect.VehicleNumber.Substring(0, 8) : defect.VehicleNumber;
            var status = (int)defect.Status;
            var description = defect.Description.Length > 60 ? defect.Description.Substring(0, 60) : defect.Description;
            var hash = defect.RecordHash;

            return
                string.Format("{0}{1}|{2, -6}|{3, -10}|{4, -10}|{5}|{6}|{7}|{8}|{9}|{10}",
                    target,
                    asterisk,
                    RecordOrigin,
                    recordType,
                    hash,
                    version,
                    timestamp,
                    driverId,
                    truckNumber,
                    status,
                    description
                    );
        }

        public static string ToScoutRecord(this EditAuthorization2 authorization2)
        {
            // Same commit prefix rule as defects: only a CommittedUtc later than DateTime.MinValue
            // adds one.
            var target = (authorization2.CommittedUtc.HasValue &&authorization2.CommittedUtc.Value > DateTime.MinValue) ? ((authorization2.CommittedUtc.Value).ToFluxTime() + "|") : "";

            var asterisk = " ";
            var recordType = "EDIT_REQ";
            var version = "A";
            var timestamp = authorization2.TimeOfEditUtc.ToFluxTime();
            var driverId = authorization2.CreatorDriverId.ToString(CultureInfo.InvariantCulture);
            // Reason and approval notes are cut to 60 characters; null notes and a missing
            // approver id become empty fields.
            var reason = authorization2.Reason.Length > 60 ? authorization2.Reason.Substring(0, 60) : authorization2.Reason;
            var approvalTime = authorization2.ApprovalTimestampUtc.ToNullableFluxTime();
            var approverUserId = "";

            if(authorization2.ApproverPersonId.HasValue)
                approverUserId = authorization2.ApproverPersonId.Value.ToString(CultureInfo.InvariantCulture);

            var approvalNotes = "";

            if(authorization2.ApprovalNotes != null)
                approvalNotes = authorization2.ApprovalNotes.Length > 60 ? authorization2.ApprovalNotes.Substring(0,60) : authorization2.ApprovalNotes;

            // No id column follows the padded record type: version, edit time, creator id, reason,
            // approval time, approver id and notes come straight after it.
            return
                string.Format("{0}{1}|{2, -6}|{3, -10}|{4}|{5}|{6}|{7}|{8}|{9}|{10}",
                    target,
                    asterisk,
                    RecordOrigin,
                    recordType,
                    version,
                    timestamp,
                    driverId,
                    reason,
                    approvalTime,
                    approverUserId,
                    approvalNotes
                    );
        }
    }
}
