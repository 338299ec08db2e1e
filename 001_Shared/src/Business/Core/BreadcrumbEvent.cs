/*
 * Callback signature that receives one Breadcrumb waypoint.
 */
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Core
{
    public delegate void BreadcrumbEvent(Breadcrumb waypoint);
}
