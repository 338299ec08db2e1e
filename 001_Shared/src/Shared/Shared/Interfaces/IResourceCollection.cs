/*
 * A collection of items of type T, with a read-only list of links.
 */
using System.Collections.Generic;
using Eclipse.Logbook.Application.Models.Resource;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IResourceCollection<T>
    {
        List<T> Items { get; set; }

        List<Link> Links { get; }
    }
}
