/*
 * String tags for flux record identifiers, status changes, duty changes and data settings. Each
 * value is a public const, so C# copies it into every compiled caller, and a changed value reaches
 * another assembly only after that assembly is rebuilt.
 */
namespace Eclipse.Logbook.Shared.Flux
{
    public static class FluxConstants
    {
        //--identifiers--//

        public const string EOBR = "EOBR";
        public const string ECLIPSE = "ECLIPSE";
        public const string MASTER = "MASTER";
        /// <summary>
        /// GPS is also the start of GPSLOCK and GPSLOST, so a prefix test for it accepts all three.
        /// </summary>
        public const string GPS = "GPS";

        //--status changes--//

        public const string GPSLOCK = "GPSLOCK";
        public const string GPSLOST = "GPSLOST";
        public const string POWERDN = "POWERDN";
        public const string POWERUP = "POWERUP";
        public const string CANUP   = "CANUP";
        public const string CANDN   = "CANDN";
        /// <summary>
        /// POWER begins POWERDN and POWERUP, and CAN begins CANUP and CANDN, so only an exact
        /// comparison separates the short tag from the longer ones.
        /// </summary>
        public const string POWER   = "POWER";
        public const string REBOOT  = "REBOOT";
        public const string CAN     = "CAN";
        public const string RTC     = "RTC";
        public const string QUARTER = "QUARTER";
        public const string DAY     = "DAY";
        public const string HOUR    = "HOUR";
        public const string SCOUT = "SCOUT";
        public const string DEVICE = "DEVICE";

        //--Duty Changes--//         
        public const string DUTYCH = "DUTYCH";

        //--data settings--//         

        public const string TRACTOR    = "TRACTOR";
        public const string TRAILER    = "TRAILER";
        public const string SHIPDOCS     = "SHIPDOCS";
        /// <summary>
        /// SHIPDOC is a prefix of SHIPDOCS; they are distinct tags.
        /// </summary>
        public const string SHIPDOC      = "SHIPDOC";        
        public const string SENSORFAIL = "SENSORFAIL";         
        public const string CODRIVER = "CODRIVER";         
        public const string CREW = "CREW";  
        public const string SUBMIT = "SUBMIT";       
        public const string PILOT = "PILOT";
        /// <summary>
        /// PILOT is a prefix of PILOTCHANGE, so only an exact match separates them.
        /// </summary>
        public const string PILOTCHANGE = "PILOTCHANGE";
        public const string PERSONAL = "PERSONAL";
        public const string MOVING = "MOVING";
        public const string STOPPED = "STOPPED";
        public const string FUELTAX = "FUELTAX";
        public const string SIGN = "SIGN";
        /// <summary>
        /// SIG begins both SIGN and SIGNATURE, the value held by LOGSIGNATURE.
        /// </summary>
        public const string SIG = "SIG";
        public const string PRETRIP = "PRETRIP";
        public const string POSTTRIP = "POSTTRIP";
        /// <summary>
        /// The name differs from the value: code reads LOGSIGNATURE, but the tag text is SIGNATURE.
        /// </summary>
        public const string LOGSIGNATURE = "SIGNATURE";
        public const string DEFECT = "DEFECT";
        public const string PERS_REQ = "PERS_REQ";
        public const string EDIT = "EDIT";
        public const string JURIS = "JURIS";
        public const string NOTATION = "NOTATION";
        public const string LOCATION = "LOCATION";
        /// <summary>
        /// Named EDITAUTHORIZATION but holds EDIT_REQ, which also starts with the EDIT tag.
        /// </summary>
        public const string EDITAUTHORIZATION = "EDIT_REQ";
        /// <summary>
        /// AUTODUTYMARKER holds AUTODUTYS, not its own name.
        /// </summary>
        public const string AUTODUTYMARKER = "AUTODUTYS";
        public const string LOGIN = "LOGIN";
    }
}
