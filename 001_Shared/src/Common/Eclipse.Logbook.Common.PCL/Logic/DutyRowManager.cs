/*
 * Builds a fixed master list of eight duty statuses, codes -1 through 6, and indexes them both by
 * code and by display order (row). Rows come from a comma-separated code list: listed codes take
 * rows 1, 2, … in list order. Codes 1 to 6 that are not listed follow in code order. With an empty
 * list, the row equals the code. Initialize can be called again to rebuild both indexes from a new
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Core
{
  /// <summary>
  /// This class encapsulates the knowledge of how to map a duty status code to a
  /// display row code.
  /// </summary>
  public class DutyRowManager : IDisposable
  {
    /// <summary>
    /// Maps each listed code to its 1-based position in the order string; when empty, every code
    /// 1–6 is selectable and row equals code.
    /// </summary>
    EsSortedList<int, int> AvailableStatuses = new EsSortedList<int,int>();
    EsSortedList<int, DutyStatus> DutyStatusesByOrder = new EsSortedList<int, DutyStatus>();
    EsSortedList<int, DutyStatus> DutyStatusesByCode = new EsSortedList<int, DutyStatus>();
    /// <summary>
    /// Next row handed to an unlisted code; starts at the listed count plus one and GetOrder
    /// advances it.
    /// </summary>
    int HighestOrder;

    public DutyRowManager() : this("")
    {}

    public DutyRowManager(string orderedStatusCodeString)
    {
      Initialize(orderedStatusCodeString);
    }

    /// <summary>
    /// PopulateAvailableStatuses must run before GenerateMasterList, because GetOrder and
    /// IsSelectable read AvailableStatuses and HighestOrder.
    /// </summary>
    public void Initialize(string orderedStatusCodeString)
    {
      PopulateAvailableStatuses(orderedStatusCodeString);
      var dutyStatuses = GenerateMasterList();
      DutyStatusesByCode.Clear();
      DutyStatusesByOrder.Clear();
      foreach (var status in dutyStatuses)
      {
        DutyStatusesByCode.Add(status.IntCode, status);
        DutyStatusesByOrder.Add(status.Order, status);
      }
    }

    public void Dispose()
    {
      DutyStatusesByCode.Clear();
      DutyStatusesByOrder.Clear();
      AvailableStatuses.Clear();

      DutyStatusesByCode = null;
      DutyStatusesByOrder = null;
      AvailableStatuses = null;
    }

    void PopulateAvailableStatuses(string orderedStatusCodeString)
    {
      // Empty entries are dropped, and entries that To cannot convert are skipped without taking a
      // row number. Example: "3,4,1" maps 3→1, 4→2, 1→3 and sets HighestOrder to 4, so codes 2, 5
      // and 6 get rows 4, 5 and 6.
      var codes = orderedStatusCodeString.Split(new [] {','}, StringSplitOptions.RemoveEmptyEntries);
      var availableStatusOrder = 1;

      AvailableStatuses.Clear();

      foreach (var s in codes)
      {
        int intCode;
        if (s.To(out intCode))
        {
          AvailableStatuses.Add(intCode, availableStatusOrder++);
        }
      }
      HighestOrder = AvailableStatuses.Count + 1;
    }

    bool IsSelectable(int intCode)
    {
      return AvailableStatuses.Count == 0 ? intCode >= 1 && intCode <= 6 : AvailableStatuses.ContainsKey(intCode);
    }

    /// <summary>
    /// Has a side effect: each unlisted code advances HighestOrder, so the order of calls in
    /// GenerateMasterList (code 1 up to 6) decides their rows.
    /// </summary>
    int GetOrder(int intCode)
    {
      return AvailableStatuses.Count == 0 ? intCode : AvailableStatuses.ContainsKey(intCode) ? AvailableStatuses[intCode] : HighestOrder++;
    }

    IList<DutyStatus> GenerateMasterList()
    {
      // Deleted (-1) and No Data (0) keep fixed orders -1 and 0 and are never user selectable.
      return new List<DutyStatus>
      {
      new DutyStatus{Order=-1, IntCode=-1, Description="Deleted", StringCode="DELETED", UserSelectable=false },
      new DutyStatus{Order=0, IntCode=0, Description="No Data", StringCode="NODATA", UserSelectable=false },
      new DutyStatus{Order=GetOrder(1), IntCode=1, Description="Off Duty", StringCode="OFFDUTY", UserSelectable=IsSelectable(1), IsRest=true },
      new DutyStatus{Order=GetOrder(2), IntCode=2, Description="Sleeper", StringCode="SLEEPER", UserSelectable=IsSelectable(2), IsSplittableRest=true, IsRest=true },
      new DutyStatus{Order=GetOrder(3), IntCode=3, Description="Driving", StringCode="DRIVING", UserSelectable=IsSelectable(3), IsWork=true, IsDriving=true },
      new DutyStatus{Order=GetOrder(4), IntCode=4, Description="On Duty", StringCode="ONDUTY", UserSelectable=IsSelectable(4), IsWork=true},
      new DutyStatus{Order=GetOrder(5), IntCode=5, Description="Off Duty Driving", StringCode="OFFDRIVE", UserSelectable=IsSelectable(5), IsRest=true},
      new DutyStatus{Order=GetOrder(6), IntCode=6, Description="Off Duty Oilfield", StringCode="OFFOIL", UserSelectable=IsSelectable(6), IsSplittableRest=true, IsRest=true}
      };
    }

    public DutyStatus FindByCode(int code)
    {
      return DutyStatusesByCode[code];
    }

    public DutyStatus FindByOrder(int order)
    {
      return DutyStatusesByOrder[order];
    }

    public int Count
    { 
      get { return DutyStatusesByOrder.Count; }
    }

    public IList<DutyStatus> ToOrderedList()
    {
      return DutyStatusesByOrder.Values;
    }

    /// <summary>
    /// Returns the row of Driving (code 3), throwing if the by-code lookup yields null.
    /// </summary>
    public int DrivingRow
    {
      get
      {
        var driving = DutyStatusesByCode[3];
        if (driving != null)
        {
          return driving.Order;
        }
        else
        {
          throw new Exception("No row exists for driving time (duty status code 3).");
        }
      }
    }

    public int RowToCode(int row)
    {
      var status = DutyStatusesByOrder[row];
      if (status != null)
      {
        return status.IntCode;
      }
      else
      {
        throw new Exception("No row exists for requested: " + row);
      }
    }

    public int CodeToRow(int dutyCode)
    {
      var status = DutyStatusesByCode[dutyCode];
      if (status != null)
      {
        return status.Order;
      }
      else
      {
        throw new Exception(String.Format("No row exists for duty code {0}.", dutyCode));
      }
    }

    /// <summary>
    /// Filters by UserSelectable, so Deleted, No Data and any code not in a non-empty order string
    /// are left out.
    /// </summary>
    public IList<DutyStatus> GetUserSelectableStatuses()
    {
      return DutyStatusesByOrder.Values.Where(status => status.UserSelectable).ToList();
    }

    public IList<DutyStatus> GetAllStatuses()
    {
      return DutyStatusesByOrder.Values;
    }
  }
}
