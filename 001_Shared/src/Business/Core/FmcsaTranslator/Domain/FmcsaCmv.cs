/*
 * Models one row of the CMV list. ToDataCheckValue joins the order number, power unit number and
 * VIN with JoinFields, and ToCsvLine appends LineDataCheck. If LineDataCheck is unset, the line
 * ends with an empty field.
 */
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    /// <summary>
    /// One row of the CMV list (4.8.2.1.3).
    /// </summary>
    public class FmcsaCmv : IHasLineDataCheck
    {
        public byte OrderNumber { get; set; }

        public string PowerUnitNumber { get; set; }

        public string Vin { get; set; }

        public string LineDataCheck { get; set; }

        public string ToDataCheckValue()
        {
            return FmcsaStringExtensions.JoinFields(OrderNumber, PowerUnitNumber, Vin);
        }

        public string ToCsvLine()
        {
            return ToDataCheckValue() + "," + LineDataCheck;
        }
    }
}
