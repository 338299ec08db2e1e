/*
 * Read-only settings: a hosting flag, the site URL, the mail sender address, and connection
 * strings for the database, service bus and storage.
 */
namespace Eclipse.Logbook.Configuration
{
    public interface ILogbookConfiguration
    {
        bool IsHosted { get; }

        string SiteUrl { get; }

        string MailFromAddress { get; }

        string DatabaseConnectionString { get; }
        string ServiceBusConnectionString { get; }
        string StorageConnectionString { get; }
    }
}
