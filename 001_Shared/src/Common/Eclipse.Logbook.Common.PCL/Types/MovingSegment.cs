/*
 * Holds one span of vehicle movement for a driver: the first and last minute with movement, plus
 * the start and finish position and odometer. Finish is one minute past the last moving minute, so
 * movement seen only in the 10:05 minute spans 10:05 to 10:06.
 */
using System;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Core
{
  public class MovingSegment
  {
    public string DriverId { get; set; }

    public DateTime FirstMinuteWithMovement { get; set; }
    public DateTime LastMinuteWithMovement { get; set; }

    public DateTime Start { get { return FirstMinuteWithMovement; } }
    public DateTime Finish { get { return LastMinuteWithMovement.AddMinutes(1); } }

    /// <summary>
    /// Finish minus start odometer, e.g. 1200.5 to 1234.0 gives 33.5. Before FinishLocation is
    /// called the finish odometer is 0, so the result is negative.
    /// </summary>
    public double OdometerDistance
    {
      get { return FinishOdometer - StartOdometer; }
    }

    public void StartLocation(double latitude, double longitude, double odometer)
    {
      StartLatitude = latitude;
      StartLongitude = longitude;
      StartOdometer = odometer;
    }

    public double StartLatitude { get; private set; }
    public double StartLongitude { get; private set; }
    public double StartOdometer { get; private set; }

    public void FinishLocation(double latitude, double longitude, double odometer)
    {
      FinishLatitude = latitude;
      FinishLongitude = longitude;
      FinishOdometer = odometer;
    }

    public double FinishLatitude { get; private set; }
    public double FinishLongitude { get; private set; }
    public double FinishOdometer { get; private set; }

    public bool Suppress { get; set; }
  }
}
