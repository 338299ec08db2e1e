using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Plugin.Security;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Eclipse.Logbook.Types
{
    public class VehicleDefectList : IDisposable, IFluxCollection
    {
        List<VehicleDefect> list;

        public VehicleDefectList()
        {
            this.list = new List<VehicleDefect>();
        }

        public void Dispose()
        {
            // After Dispose the list is null, so every other member throws NullReferenceException.
            this.list.Clear();
            this.list = null;
        }

        public FluxOwnerType OwnerType { get; set; }
        public int DriverId { get; set; } //this really should be driver global id
        public string TractorNumber { get; set; }
        public bool IsLoading { get; set; }

        public int Count { get { return this.list.Count; } }

        public void Add(Object item)
        {
            var typedItem = item as VehicleDefect;
            this.list.Add(typedItem);
        }

        public void AddRange(IList items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    this.Add(item);
                }
            }
        }

        public void Clear()
        {
            this.list.Clear();
        }

        public bool ShouldClearOnNoTractor()
        {
            return false;
        }

        public string Last()
        {
            return "";
        }

        /// <summary>
        /// objectType is ignored. The caller gets a copy, so changing it leaves this list
        /// untouched.
        /// </summary>
        public IList AllRecords(Type objectType)
        {
            return this.list.ToList<VehicleDefect>();
        }

        public IList CommittedOnOrAfter(Type objectType, DateTime latestCommitted)
        {
            var returnValue = new List<VehicleDefect>();
            foreach (var vehicleDefect in this.list)
            {
                // The lifted comparison is false for a null CommittedUtc, so uncommitted defects
                // are never returned.
                if (vehicleDefect.CommittedUtc >= latestCommitted) returnValue.Add(vehicleDefect);
            }
            return returnValue;
        }

        public void LimitByTimestampRange(Type objectType, DateTime startingAt, DateTime endingBefore)
        {
            // The index advances only when nothing was removed, so no element is skipped. Both
            // bounds are inclusive, so a timestamp equal to endingBefore is kept.
            for (int i = 0; i < this.Count; )
            {
                var setting = this.list[i];
                if ((setting.TimestampUtc < startingAt || setting.TimestampUtc > endingBefore))
                {
                    this.list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        public void Sort()
        {
            this.list.Sort();
        }

        /// <returns>Returns a collection of defects that are currently live.  If there are no
        /// defects this method sill return a collection with zero length.
        /// </returns>
        public ObservableCollection<VehicleDefect> ActiveDefects(DateTime asOf)
        {
            // Entries are keyed by Description. The first open record for a description is kept
            // until a later non-open record with the same description removes it. The loop breaks
            // on the first timestamp after asOf, so the list must already be in ascending time
            // order. Example: Brakes opened at 8:00, repaired at 9:00, reopened at 10:00. asOf
            // 9:30 yields nothing, and asOf 10:30 yields the 10:00 record. Results come out in
            // EsSortedList's order, not time order.
            var defectTitles = new EsSortedList<string, VehicleDefect>();

            foreach (var vehicleDefect in this.list)
            {
                
                //If we run into a defect where the timestamp is later than 
                //asOf we can just drop out of the loop.  
                //if the defect is before asOf we will have added any defect it affected
                //and therefore removed any defects it affected
                if (vehicleDefect.TimestampUtc > asOf)
                {
                    break;
                }

                //if the defect isn't open we can just remove it from the list
                if (vehicleDefect.IsOpen)
                {
                    if (!defectTitles.ContainsKey(vehicleDefect.Description))
                    {
                        defectTitles.Add(vehicleDefect.Description, vehicleDefect);
                    }
                }
                else
                {
                    if (defectTitles.ContainsKey(vehicleDefect.Description))
                    {
                        defectTitles.Remove(vehicleDefect.Description);
                    }
                }
            }
            var returnCollection = new ObservableCollection<VehicleDefect>();
            foreach (var vehicleDefect in defectTitles.Values)
            {
                returnCollection.Add(vehicleDefect);
            }
            return returnCollection;
        }

    }
}
