/*
 * Navigation request data: the requesting view type, the model type to show, and that model's
 * named parameters.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Application.Managers
{
    public class ShowViewEventArgs : EventArgs
    {
		public Type FromView { get; set; }
        public Type ModelToShow { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
    }
}
