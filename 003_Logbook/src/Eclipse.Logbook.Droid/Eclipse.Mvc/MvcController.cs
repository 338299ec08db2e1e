using System;
using System.Collections.Generic;

namespace Eclipse.Mvc
{
    /// <summary>
    /// A controller of one model type: the views bound to that model reach it through MvcManager.
    /// </summary>
    public class MvcController<TModel> : IMvcController, IDisposable
    {
        public TModel Model { get; set; }

        public Type ModelType
        {
            get { return typeof(TModel); }
        }

        public IMvcView View { get; set; }

        public Dictionary<string, object> Parameters { get; set; }

        public object GetModel()
        {
            return Model;
        }

        public virtual void Initialize(Dictionary<string, object> parameters)
        {
            if (parameters != null)
            {
                Parameters = parameters;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
