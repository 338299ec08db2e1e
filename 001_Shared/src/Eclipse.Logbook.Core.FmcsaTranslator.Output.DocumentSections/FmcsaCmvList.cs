using System.Collections.Generic;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Helpers;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Output.DocumentSections
{
    public class FmcsaCmvList : List<FmcsaCmv>
    {
        /// <summary>
        /// Order numbers start at 1 so that 0 can mean "not found" in
        /// FindOrderNumberByPowerUnitNumber.
        /// </summary>
        private byte order = 1;

        /// <summary>
        /// Add a Power Unit entry to this list.
        /// </summary>
        /// <param name="powerUnitNumber">Power Unit Number to add to the list.</param>
        /// <param name="vin">Vehicle Identification Number (VIN) to add to the list.</param>
        public void AddCmv(string powerUnitNumber, string vin)
        {
            var cmv = new FmcsaCmv
            {
                OrderNumber = order++,
                PowerUnitNumber = powerUnitNumber,
                Vin = vin
            };
            // The check value is derived from the entry's fields, so it must be computed after all
            // of them are set.
            cmv.LineDataCheck = FmcsaCheckDataCalculator.CalculateLineCheckValue(cmv.ToDataCheckValue());

            Add(cmv);
        }

        /// <summary>
        /// Convenience method for finding the order number of a given power unit number.
        /// </summary>
        /// <param name="powerUnitNumber">This is what it's name suggests. It is essentially the key field into the list.</param>
        /// <returns>The order number, or zero.</returns>
        public byte FindOrderNumberByPowerUnitNumber(string powerUnitNumber)
        {
            foreach (var cmv in this)
            {
                // Returns the first match, so duplicate power unit numbers resolve to the earliest
                // entry's order number.
                if (cmv.PowerUnitNumber == powerUnitNumber)
                {
                    return cmv.OrderNumber;
                }
            }
            // return an invalid order number if we didn't find the power unit number.
            return 0;
        }

        /// <summary>
        /// Convert this list into a list of trucks in a comma delimited format.
        /// </summary>
        /// <returns>Comma delimited list of lines, each representing a P/U (power unit) on a single line.</returns>
        public List<string> ToCsv()
        {
            var lines = new List<string>();

            foreach (var unit in this)
            {
                lines.Add(unit.ToCsvLine());
            }

            return lines;
        }
    }
}
