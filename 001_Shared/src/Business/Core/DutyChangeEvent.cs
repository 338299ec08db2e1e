/*
 * Callback signature for a driver's duty status change at a timestamp.
 */
using System;

namespace Eclipse.Logbook.Core
{
    public delegate void DutyChangeEvent(int driverId, DateTime timestamp, int dutyStatus);
}
