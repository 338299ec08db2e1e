/*
 * Presents saved files of the firmware type as firmware records, mapping SavedFileId to FirmwareId
 * and Name to Version. Records are deleted through the saved-file entity.
 */
using Eclipse.Logbook.Application.Models.Files;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class Firmware : IDataModel<SavedFile, Firmware>, IsDeletable
    {
        /// <summary>
        /// The type filter comes before the projection, so no other kind of saved file appears. The
        /// result stays an IQueryable for further filtering.
        /// </summary>
        public IQueryable<Firmware> Get(IQueryable<SavedFile> query)
        {
            var firmwares = query.Where(each => each.Type == SavedFileTypes.Firmware).Select(firmware => new Firmware()
            {
                FirmwareId = firmware.SavedFileId,
                Version = firmware.Name,
                Checksum = firmware.Checksum,
                Description = firmware.Description,
                StorageId = firmware.StorageId,
                UploadDate = firmware.UploadDate,
                ValidUntil = firmware.ValidUntil
            });

            return firmwares;
        }

        /// <summary>
        /// Forwards FirmwareId to SavedFile.Delete, so only the id needs to be set to remove the
        /// record.
        /// </summary>
        public void Delete()
        {
            SavedFile.Delete(FirmwareId);
        }

        public int FirmwareId { get; set; }
        public string Version { get; set; }
        public string Checksum { get; set; }
        public string Description { get; set; }
        public string StorageId { get; set; }
        public DateTime UploadDate { get; set; }
        public DateTime? ValidUntil { get; set; }

        public void Save()
        {
            
        }
    }
}
