/*
 * Represents a product license with a random check code, an expiry and a trial flag. It computes
 * the license's printable numbers and its remaining days, and subscriptions push the expiry
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
    public class License
    {
        public License()
        {
            // Takes the first five hex characters of a new GUID, in upper case.
            CheckDigits = Guid.NewGuid().ToString().Substring(0, 5).ToUpper();
            Purchases = new List<Charge>();
        }

        public static IQueryable<License> GetDueLicenses()
        {
            // Trials are excluded, and under C#'s lifted comparison a null Expires does not match.
            return
                DataStore.Get<License>()
                    .Where(each => DateTime.UtcNow >= each.Expires && !each.IsTrial);
        }

        public int LicenseId { get; set; }

        public string ProductCode { get; set; }
        public string CheckDigits { get; set; }

        public Person EndUser { get; set; }
        public int EndUserPersonId { get; set; }

        public bool IsTrial { get; set; }
        public bool IsMonthToMonth { get; set; }

        public DateTime? Expires { get; set; }
        public DateTime? CreationDate { get; set; }

        public decimal? PointsRemaining { get; set; }

        public string Modules { get; set; }

        public List<Charge> Purchases { get; set; } 

        public Product Product { get; set; }
        public int ProductId { get; set; }

        public string FullLicenseNumber => $"{ProductCode}-{LicenseId}-{CheckDigits}";
        public string PublicLicenseNumber => $"{ProductCode}-{LicenseId}";

        public int GetDaysRemaining()
        {
            // Convert.ToInt32 rounds to the nearest whole day, so 2.6 days gives 3. After expiry
            // the count is negative, and a license with no expiry gives 0.
            if (Expires != null)
                return Convert.ToInt32((Expires.Value - DateTime.UtcNow).TotalDays);

            return 0;
        }

        public void PurchaseSubscription(int days)
        {
            ExtendSubscription(TimeSpan.FromDays(days));
            IsTrial = false;
        }

        public void ExtendSubscription(TimeSpan fromYears)
        {
            // Time is added to the existing expiry even if that date has passed. Extending by 30
            // days a license that expired 10 days ago leaves 20 days.
            Expires = Expires.HasValue ? Expires.Value.Add(fromYears) : DateTime.UtcNow.Add(fromYears);
        }
    }
}
