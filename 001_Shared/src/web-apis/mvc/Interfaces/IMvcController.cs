/*
 * A controller that exposes its model type and model, a settable view and parameter dictionary,
 * and an Initialize step that takes parameters.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Mvc
{
    public interface IMvcController
    {
        Type ModelType { get; }

        object GetModel();

        IMvcView View { get; set; }

        Dictionary<string, object> Parameters { get; set; }

        void Initialize(Dictionary<string, object> parameters);
    }
}
