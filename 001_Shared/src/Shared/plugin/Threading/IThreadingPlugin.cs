/*
 * Starts a given action on a thread through the plugin.
 */
using System;

namespace Eclipse.Logbook.Plugin.Threading
{
    public interface IThreadingPlugin
    {
        void StartThread(Action action);
    }
}
