/*
 * Notification entry identified by its Keyword: Equals compares keywords only, ToString shows the
 * Description, and new items start visible.
 */
namespace Eclipse.Logbook.Platform.Application.Services.Domain
{
    public class NotificationItem
    {
        public NotificationItem()
        {
            Visible = true;
        }

        public string Keyword { get; set; }

        public string Description { get; set; }

        public string Destination { get; set; }

        public NotificationPriority Priority { get; set; }

        public bool Visible { get; set; }

        public override string ToString()
        {
            return this.Description;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // String.Equals is ordinal and case-sensitive. NotificationService lower-cases
            // keywords on Add, so matches there ignore case.
            return obj is NotificationItem ? this.Keyword.Equals(((NotificationItem) obj).Keyword) : false;
        }
    }
}
