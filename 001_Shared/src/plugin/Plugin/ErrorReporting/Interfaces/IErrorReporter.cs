/*
 * Error reporting with Attach and five Send overloads. They report an exception alone or with
 * tags, plus custom data, a version, or both.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Eclipse.Plugin.ErrorReporting
{
    public interface IErrorReporter
    {
        void Attach();
        void Send(Exception exception);
        void Send(Exception exception, IList<string> tags);
        void Send(Exception exception, IList<string> tags, IDictionary userCustomData);
        void Send(Exception exception, IList<string> tags, string version);
        void Send(Exception exception, IList<string> tags, IDictionary userCustomData, string version);
    }
}
