/*
 * Customer and charge operations. It creates a customer from a description with an optional source
 * token and email, replaces a customer's source token, and charges an amount to a customer id.
 */
using Eclipse.Logbook.Application.Models.Accounting;
using Eclipse.Logbook.Configuration;
using Eclipse.Plugin.ErrorReporting;

namespace Eclipse.Logbook.Interfaces
{
    public interface IAccountingProvider
    {
        CustomerRecord UpdateCustomerSourceToken(string customerId, string sourceToken);
        CustomerRecord CreateCustomer(string description);
        CustomerRecord CreateCustomer(string description, string sourceToken);
        CustomerRecord CreateCustomer(string description, string sourceToken, string email);
        ChargeResponse Charge(string customerId, decimal amount, string description);
    }
}
