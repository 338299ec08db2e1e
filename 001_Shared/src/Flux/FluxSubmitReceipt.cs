/*
 * Holds the result of a submit and signs it. Sign builds a submit-line token from the two dates
 * and the serial number, passes it to the given ISigner and stores the returned string. Those
 * properties must therefore be set before Sign is called.
 */
using System;
using System.Globalization;
using Eclipse.Logbook.Shared.Security;

namespace Eclipse.Logbook.Shared.Flux
{
    public class FluxSubmitReceipt
    {
        public int DeviceSerialNumber { get; set; }
        public string TractorNumber { get; set; }
        public DateTime LatestSubmit { get; set; }
        public DateTime NextRequiredSubmit { get; set; }
        public string Signature { get; set; }

        public void Sign(ISigner signer)
        {
            this.Signature = signer.GetSignature(GetSignatureToken());
        }

        private string GetSignatureToken()
        {
            // The serial is padded with trailing spaces to eight characters, e.g. 1234 becomes
            // "1234    ".
            return string.Format(">|MASTER|SUBMIT    |A|{0}|{1}|{2}",
                this.LatestSubmit.ToFluxDate(),
                this.NextRequiredSubmit.ToFluxDate(),
                DeviceSerialNumber.ToString(CultureInfo.InvariantCulture).PadRight(8));
        }
    }
}
