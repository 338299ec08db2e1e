/*
 * Collection of device models for resource responses, with a hypermedia search link. Each read of
 * Links builds a new list holding one GET link to /api/devices, with an empty DeviceCriteria as
 * its schema.
 */
using Eclipse.Logbook.Application.Models.Resource;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Shared.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DevicesModel : IResourceCollection<DeviceModel>
    {
        public DevicesModel()
        {
            this.Items = new List<DeviceModel>();
        }

        public DevicesModel(IEnumerable<DeviceModel> devices)
        {
            // ToList copies the sequence into a new list, so later changes to the source do not
            // show in Items. A null sequence throws.
            Items = devices.ToList();
        }

        public DeviceModel LastDevice { get; set; }

        public List<DeviceModel> Items { get; set; }

        /// <summary>
        /// A new list is built on every get, so items added to the returned list are lost on the
        /// next read.
        /// </summary>
        public List<Link> Links
        {
            get
            {
                return new List<Link>()
                {
                    new Link<DeviceCriteria>()
                    {
                        Rel = "search",
                        Href = "/api/devices",
                        Method = "GET",
                        Schema = new DeviceCriteria()
                    }
                };
            }
        }
    }
}
