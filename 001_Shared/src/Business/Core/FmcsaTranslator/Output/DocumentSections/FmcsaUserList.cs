using System.Collections.Generic;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Output.DocumentSections
{
    /// <summary>
    /// The user list (4.8.2.1.2): the inspected driver, the co-driver and the unidentified driver profile.
    /// </summary>
    public class FmcsaUserList
    {
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Add a user to this list.
        /// </summary>
        /// <returns>The order number given to the user.</returns>
        public byte AddUser(FmcsaAccountType accountType, string lastName, string firstName)
        {
            var order = (byte)(lines.Count + 1);
            var accountTypeCode = accountType == FmcsaAccountType.Driver ? "D" : "S";
            lines.Add(FmcsaStringExtensions.JoinFields(order, accountTypeCode, lastName, firstName).WithLineDataCheck());
            return order;
        }

        public List<string> ToCsv()
        {
            return new List<string>(lines);
        }
    }
}
