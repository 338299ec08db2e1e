/*
 * Splits trail points into alternating moving and stationary segments, using this class both for
 * segments and for the waypoints inside them. Points are walked in EventUtc order. Each segment's
 * Finish is set when the next segment opens, and each waypoint's Finish and finish coordinates
 * come from the waypoint after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceTrailSegmentModel
    {
        public DeviceTrailSegmentModel()
        {
            Waypoints = new List<DeviceTrailSegmentModel>();
        }
  
        /// <summary>
        /// A new segment opens only when a point's IsMoving differs from the current segment's and
        /// more than five minutes have passed since that segment's Start. Example, in minutes:
        /// moving at 0, stopped at 3, stopped at 8, moving at 10 gives two segments. Segment A is
        /// moving, holds points 0, 3 and 8, and finishes at 8. Segment B is stopped, holds points 8
        /// and 10, finishes at endTime and is marked IsLast. Empty input gives an empty list.
        /// </summary>
        public static List<DeviceTrailSegmentModel> Get(IEnumerable<DeviceTrail> trails, DateTime endTime)
        {
            var waypoint = new List<DeviceTrailSegmentModel>();
            var segments = new List<DeviceTrailSegmentModel>();
          
            DeviceTrailSegmentModel prevSegment = null, segment = null, lastWaypoint = null;

            foreach (var current in trails.OrderBy(each => each.EventUtc))
            {
                // Start is written with DateTime.ToString and read back here with DateTime.Parse,
                // so both must run under the same culture.
                if (segment == null || (segment.IsMoving != current.IsMoving && (current.EventUtc - DateTime.Parse(segment.Start)) > TimeSpan.FromMinutes(5)))
                {
                    if (segment != null)
                    {
                        prevSegment = segment;
                        segment.Finish = current.EventUtc.ToString();
                    }
                    
                    segment = new DeviceTrailSegmentModel();
                    segment.IsMoving = current.IsMoving;
                    segment.Start = current.EventUtc.ToString();
                  
                    segments.Add(segment);
                }

                DeviceTrailSegmentModel trailsegment = new DeviceTrailSegmentModel()
                {
                    DeviceTrailId = current.DeviceTrailId,
                    Latitude = current.Latitude,
                    Longitude = current.Longitude,
                    Odometer = current.Odometer,
                    Start = current.EventUtc.ToString(),
                    SoftSequence = current.SoftSequence,
                    IsMoving = current.IsMoving
                };

                // The first point of a new segment is also added to the previous segment. The same
                // waypoint object then sits in both lists, and the previous segment ends where the
                // next one begins.
                if (prevSegment != null)
                {
                    prevSegment.Waypoints.Add(trailsegment);
                    prevSegment = null;
                   
                }

                if (lastWaypoint != null)
                {
                    lastWaypoint.Finish = trailsegment.Start;
                    lastWaypoint.FinishLatitude = trailsegment.Latitude;
                    lastWaypoint.FinishLongitude = trailsegment.Longitude;
                }

                segment.Waypoints.Add(trailsegment);
                lastWaypoint = trailsegment;

                waypoint.Add(trailsegment);
            }

            // The last segment ends at endTime rather than at a point, and the last waypoint keeps
            // a null Finish.
            if (segment != null)
            {
                segment.Finish = endTime.ToString();
                segment.IsLast = true;
            }

            return segments;
        }

        public int DeviceTrailId { get; set; }
        public double Latitude { get; set;}
        public double Longitude { get; set; }
        public decimal Odometer { get; set; }
        public double FinishLatitude { get; set; }
        public double FinishLongitude { get; set; }

        public string Start { get; set; }
        public string Finish { get; set; }

        public int SoftSequence { get; set; }

        public bool IsMoving { get; set; }

        public bool IsLast { get; set; }

        public List<DeviceTrailSegmentModel> Waypoints { get; set; }
    }
}
