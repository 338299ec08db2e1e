/*
 * Stores one submit record as a SQLite row and renders it as a pipe-delimited line. Both UTC times
 * are persisted only as long columns, SubmittedUtcInt and NextRequiredSubmitUtcInt. The DateTime
 * properties are [Ignore]d wrappers that convert through BriefTimeFormats.ToFluxTimeInt on every
 * get and set. Instances start from the constructor defaults or from one of the two factory
 * methods. ToScoutRecord then formats whatever fields are stored at that point.
 */
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Flux.Domain;
using SQLite;
using System;
using SmartAssembly.Attributes;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class SubmitReceipt
    {
        public SubmitReceipt()
        {
            // These defaults are the same fixed values FromFluxSubmitReceipt assigns. Both times
            // start at DateTime.MinValue, which is stored through the long columns.
            ScoutAction = ">";
            Author = "MASTER";
            RecordType = "SUBMIT";
            RecordVersion = "A";
            SubmittedUtc = DateTime.MinValue;
            NextRequiredSubmitUtc = DateTime.MinValue;
        }

        /// <summary>
        /// SQLite assigns this key on insert. Every other public property without [Ignore] becomes
        /// a column.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime? CommittedUtc { get; set; }
        public string ScoutAction { get; set; }
        public string Author { get; set; }
        public string RecordType { get; set; }
        public string RecordVersion { get; set; }

        public long SubmittedUtcInt { get; set; }

        /// <summary>
        /// [Ignore] keeps SQLite from mapping this property, so the long column is the only stored
        /// copy of the time.
        /// </summary>
        [Ignore]
        public DateTime SubmittedUtc
        {
            get { return BriefTimeFormats.ToFluxTimeInt(SubmittedUtcInt); }
            set { SubmittedUtcInt = BriefTimeFormats.ToFluxTimeInt(value); }
        }

        public long NextRequiredSubmitUtcInt { get; set; }

        [Ignore]
        public DateTime NextRequiredSubmitUtc
        {
            get { return BriefTimeFormats.ToFluxTimeInt(NextRequiredSubmitUtcInt); }
            set { NextRequiredSubmitUtcInt = BriefTimeFormats.ToFluxTimeInt(value); }
        }

        public int DeviceSerialNumber { get; set; }
        public string Signature { get; set; }
        public string TractorNumber { get; set; }

        public string ToScoutRecord()
        {
            // ScoutAction must hold at least one character, because Substring(0, 1) on an empty
            // string throws.
            string scoutAction = ScoutAction.Substring(0, 1);
            // Author is cut or padded to exactly 6 characters: "MASTER" stays as it is, and "AB"
            // becomes "AB" followed by four spaces.
            string author = Author.Length > 6 ? Author.Substring(0, 6) : Author.PadRight(6);
            // RecordType is forced to 10 characters, so "SUBMIT" gains four trailing spaces.
            // RecordVersion is forced to 1 character.
            string recordType = RecordType.Length > 10 ? RecordType.Substring(0, 10) : RecordType.PadRight(10);
            string recordVersion = RecordVersion.Length > 1 ? RecordVersion.Substring(0, 1) : RecordVersion.PadRight(1);
            long submittedtUtc = SubmittedUtcInt;
            string requiredSubmitInt = NextRequiredSubmitUtcInt.ToString();
            // The serial number is padded to at least 8 characters but never cut. The two times
            // are written as their raw long values.
            string serialNumber = DeviceSerialNumber.ToString().PadRight(8);
            string serverSignature = Signature;

            // Each field, including the last, is followed by a pipe, so the line ends with "|".
            return String.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|", scoutAction, author, recordType, recordVersion, submittedtUtc, requiredSubmitInt, serialNumber, serverSignature);
        }

        /// <summary>
        /// A missing SubmittedUtc or NextRequiredSubmitUtc becomes DateTime.MinValue. TractorNumber
        /// is not set here and stays null.
        /// </summary>
        public static SubmitReceipt FromFluxSubmit(FluxSubmit fluxSubmit)
        {
            var converted = new SubmitReceipt
            {
                CommittedUtc = fluxSubmit.CommittedUtc,
                ScoutAction = ">",
                Author = fluxSubmit.Author,
                RecordType = fluxSubmit.RecordType,
                RecordVersion = fluxSubmit.RecordVersion,
                SubmittedUtc = fluxSubmit.SubmittedUtc ?? DateTime.MinValue,
                NextRequiredSubmitUtc = fluxSubmit.NextRequiredSubmitUtc ?? DateTime.MinValue,
                DeviceSerialNumber = fluxSubmit.SerialNumber,
                Signature = fluxSubmit.ServerSignature
            };

            return converted;
        }

        /// <summary>
        /// Only the times, serial number and signature come from the receipt. The record header
        /// fields are fixed, and the tractor comes from the caller.
        /// </summary>
        public static SubmitReceipt FromFluxSubmitReceipt(FluxSubmitReceipt fluxSubmit, string tractorNumber)
        {
            var converted = new SubmitReceipt
            {
                ScoutAction = ">",
                Author = "MASTER",
                RecordType = "SUBMIT",
                RecordVersion = "A",
                SubmittedUtc = fluxSubmit.LatestSubmit,
                NextRequiredSubmitUtc = fluxSubmit.NextRequiredSubmit,
                DeviceSerialNumber = fluxSubmit.DeviceSerialNumber,
                Signature = fluxSubmit.Signature,
                TractorNumber = tractorNumber
            };

            return converted;
        }
    }//CLASS
}//NAMESPACE
