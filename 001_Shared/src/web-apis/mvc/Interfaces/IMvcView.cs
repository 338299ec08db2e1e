/*
 * A view contract: model type, model setter, initialization from parameters, showing from a source
 * object, and a quick message display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Mvc
{
    public interface IMvcView
    {
        Type ModelType { get; }

        void SetModel(object model);

        void Initialize(Dictionary<string, object> parameters);

        void ShowView(object from);

        void QuickShow(string message);
    }
}
