using System;

namespace Eclipse.Logbook.Shared.Flux
{
    public static class FluxRecordTypeDiscriminator
    {
        public static bool HasInvalidColumnCount(this FluxLine line)
        {
            return (line.Columns.Length < 4);
        }

        public static FluxRecordTypes GetRecordType(this FluxLine line)
        {
            if (line.HasInvalidColumnCount()) { return FluxRecordTypes.Unknown; }

            line.Columns[2] = line.Columns[2].ToUpper();
            line.Columns[3] = line.Columns[3].ToUpper();

            if (line.Columns[2] == "EOBR")
            {
                switch (line.Columns[3])
                {
                    case "ECLIPSE": return FluxRecordTypes.Device;
                    case "SIG": return FluxRecordTypes.Signature;
                    case "PILOT": return FluxRecordTypes.Setting;
                    case "PERSONAL": return FluxRecordTypes.PersonalUse;

                    case "GPS":
                    case "CAN":
                    case "RTC":
                    case "POWER":
                    case "REBOOT":
                        return FluxRecordTypes.DataDiagnostics;

                    case "MOVING":
                    case "STOPPED":
                    case "FUELTAX":
                    case "DAY":
                    case "HOUR":
                        return FluxRecordTypes.Waypoint;

                    default: return FluxRecordTypes.Unknown;
                }
            }
            else if (line.Columns[1] == ">" && line.Columns[2] == "MASTER")
            {
                return FluxRecordTypes.Submit;
            }
            else
            {
                if (line.Columns[2] == "SCOUT" && line.Columns[3] == "DEVICE")
                {
                    return FluxRecordTypes.Device;
                }
                else
                {
                    switch (line.Columns[3])
                    {
                        case "DUTYCH": return FluxRecordTypes.DutyChange;

                        case "TRACTOR":
                        case "TRAILER":
                        case "SHIPDOCS":
                        case "SHIPDOC":
                        case "SENSORFAIL":
                        case "CODRIVER":
                        case "CREW":
                        case "PILOT":
                        case "PILOTCHANGE":
                        case "PRETRIP":
                        case "POSTTRIP":
                        case "SIGNATURE":
                        case "PERS_REQ":
                        case "EDIT":
                        case "JURIS":
                        case "NOTATION":
                        case "LOCATION":
                        case "LOGIN": return FluxRecordTypes.Setting;

                        case "MOVING":
                        case "STOPPED":
                        case "FUELTAX": return FluxRecordTypes.Waypoint;

                        case "SUBMIT": return FluxRecordTypes.Submit;

                        case "DEFECT": return FluxRecordTypes.VehicleDefect;
                        case "PERSONAL": return FluxRecordTypes.PersonalUse;

                        case "EDIT_REQ": return FluxRecordTypes.EditAuthorization;

                        default: return FluxRecordTypes.Unknown;
                    }
                }
            }
        }
    }
}
