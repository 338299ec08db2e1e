/*
 * Scout commands as bit flags, so several can combine into one value; for example, Retrieve |
 * Commit is 3.
 */
using System;

namespace Eclipse.Logbook.Scout
{
    [Flags]
    public enum ScoutCommands
    {        
        None = 0,
        Retrieve = 1,
        Commit = 2,
        SetPilot = 4,
        Goodbye = 8,
        Install = 16,
        GetSubmit = 32,
        SetSerialNumber = 64,
        PersonalUse = 128,
        UploadFirmware = 256
    }
}
