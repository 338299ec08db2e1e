/*
 * Computes the distance between two latitude/longitude points given in degrees. HaversineDistance
 * converts to radians, computes the great-circle central angle c and multiplies it by the constant
 * 3959. PythagoreanDistance treats the deltas as flat, scaled by the named miles-per-degree
 * factor.
 */
using System;

namespace Eclipse.Logbook.Core
{
  public static class GpsDistance
  {
    private static double PythagoreanDistance(double lat1, double lon1, double lat2, double lon2)
    {
      double latDelta = lat1 - lat2;
      double lonDelta = lon1 - lon2;
      double longitudeMilesPerDegree=69.046767;
      return Math.Sqrt((latDelta * latDelta) + (lonDelta * lonDelta)) * longitudeMilesPerDegree;
    }

    public static double HaversineDistance(double lat1, double long1, double lat2, double long2)
    {
      double degreesToRadians = 0.017453292519943295;

      double phi1 = lat1 * degreesToRadians;
      double lambda1 = long1 * degreesToRadians;
      double phi2 = lat2 * degreesToRadians;
      // lambda2 holds the longitude difference in radians, not the second longitude itself.
      double lambda2 = long2 * degreesToRadians - lambda1;

      double a = Math.Pow(Math.Sin((phi2 - phi1) / 2), 2) + Math.Cos(phi1) * Math.Cos(phi2) * Math.Pow(Math.Sin(lambda2 / 2), 2);
      
      double c = 2 * Math.Asin(Math.Sqrt(a));
      return 3959 * c;
    }
  }
}
