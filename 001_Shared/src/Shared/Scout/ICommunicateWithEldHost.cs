/*
 * Runs an exchange for a scout session and reports completion through a string callback.
 */
using System;
using Eclipse.Logbook.Mvc.Model;

namespace Eclipse.Logbook.Scout
{
    public interface ICommunicateWithEldHost
    {
        void CommunicateWithEld(ScoutSessionModel scoutSession, Action<string> communicationComplete);
    }
}
