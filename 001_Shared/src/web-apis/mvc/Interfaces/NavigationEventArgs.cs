/*
 * Navigation event data that adds nothing beyond EventArgs.
 */
using System;

namespace Eclipse.Mvc
{
    public class NavigationEventArgs : EventArgs
    {
    }
}
