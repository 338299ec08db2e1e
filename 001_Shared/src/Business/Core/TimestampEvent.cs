/*
 * Callback signature that receives one DateTime timestamp.
 */
using System;

namespace Eclipse.Logbook.Core
{
    public delegate void TimestampEvent(DateTime timestamp);
}
