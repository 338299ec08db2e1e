/*
 * Handler signature for navigation events, taking a sender and NavigationEventArgs.
 */
namespace Eclipse.Mvc
{
    public delegate void NavigationEventHandler(object sender, NavigationEventArgs e);
}
