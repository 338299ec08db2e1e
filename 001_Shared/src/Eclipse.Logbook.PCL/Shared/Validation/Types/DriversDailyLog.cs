/*
 * Groups the fields of one driver's log for a day: the day and timezone, duty moments and totals,
 * breadcrumb trail, carrier and driver details, and lists of co-drivers, tractors, trailers and
 * shipping documents. Each of those four lists has a read-only companion property that joins it
 * into one display string through ToStringList.
 */
using Eclipse.Logbook.Types;
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Shared.Validation.Types
{
    public class DriversDailyLog
    {
        /// <summary>
        /// Every collection starts empty rather than null, so the joined-string properties work on
        /// a fresh instance; if a list is later set to null, the foreach in ToStringList throws.
        /// </summary>
        public DriversDailyLog()
        {
            DutyMoments = new DutyMomentList();
            BreadcrumbTrail = new Core.Trail();          
            DutyTotals = new List<String>();
            CarrierInfo = new List<String>();
            HomeTerminalInfo = new List<String>();
            CoDriverList = new List<String>();
            TractorList = new List<String>();
            TrailerList = new List<String>();
            ShippingDocList = new List<String>();
        }

        public DateTime Day { get; set; }

        public string Timezone { get; set; }

        public string TimezoneOffsetFromUtc { get; set; }

        public DutyMomentList DutyMoments { get; set; }

        public List<String> DutyTotals { get; set; }

        public Core.Trail BreadcrumbTrail { get; set; }

        public String CarrierNumber { get; set; }

        public List<String> CarrierInfo { get; set; }

        public List<String> HomeTerminalInfo { get; set; }

        public String DriverIdNumber { get; set; }

        public String DriverName { get; set; }

        public Double DistanceDriven { get; set; }

        public String CoDriverIdNumber { get; set; }

        public List<String> CoDriverList { get; set; }

        /// <summary>
        /// Rebuilt from CoDriverList on every read, so it reflects later edits to the list; the
        /// tractor, trailer and shipping-doc strings below work the same way.
        /// </summary>
        public String CoDrivers
        {
            get
            {
                return CoDriverList.ToStringList();
            }
        }

        public List<String> TrailerList { get; set; }

        public String Trailers
        {
            get
            {
                return TrailerList.ToStringList();
            }
        }

        public List<String> TractorList { get; set; }

        public String Tractors
        {
            get
            {
                return TractorList.ToStringList();
            }
        }

        public List<String> ShippingDocList { get; set; }

        public String ShippingDocs
        {
            get
            {
                return ShippingDocList.ToStringList();
            }
        }

    }

    public static class StringListExtensions
    {
        /// <summary>
        /// Joins the entries with ", ", skipping null, empty and any entry equal to "NONE" after
        /// ToUpper, and returns "None" when nothing is left. For example, ["T1", "none", "", "T2"]
        /// gives "T1, T2", and an empty list or ["NONE"] gives "None".
        /// </summary>
        public static String ToStringList(this List<String> stringList)
        {
            String result = "";
            foreach(var str in stringList)
            {
                if(!String.IsNullOrEmpty(str) && (str.ToUpper() != "NONE"))
                {
                    if(String.IsNullOrEmpty(result))
                    {
                        result = str;
                        continue;
                    }

                    result = result + ", " + str;
                }
            }

            if(String.IsNullOrEmpty(result))
            {
                result = "None";
            }

            return result;
        }
    }
}
