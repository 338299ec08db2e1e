/*
 * SavedFile records a stored upload with its name, type, extension, content type and view
 * counters. Static helpers create, find and delete files through DataStore and the base query.
 * IncrementViews keeps monthly and annual view counts in Analytic records linked through
 * Analytics, creating a record when no current one exists. SavedFileExtensions provides query
 * filters and a projection to FileModel.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Application.Models.Files;
    using Eclipse.Logbook.Data;
    using Eclipse.Logbook.Enumerations;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SavedFile : BaseEntity<SavedFile>
    {
        /// <summary>
        /// Each new file gets a fresh GUID string as its StorageId and a UTC upload time.
        /// </summary>
        public SavedFile()
        {
            StorageId = Guid.NewGuid().ToString();
            UploadDate = DateTime.UtcNow;
            Analytics = new List<DocumentAnalytic>();
        }

        /// <summary>
        /// Returns the deleted file, or null when no file has the id.
        /// </summary>
        public static SavedFile Delete(int id)
        {
            var file = Get(id).FirstOrDefault();

            if (file != null)
            {
                file.Delete();
            }

            return file;
        }

        /// <summary>
        /// Adds a record flagged as a document. Only its metadata is stored here, not its content.
        /// </summary>
        public static SavedFile CreateDocument(string name, string contentType, string extension)
        {
            var file = DataStore.Add(new SavedFile
            {
                Name = name,
                IsDocument = true,
                ContentType = contentType,
                Extension = extension
            });

            return file;
        }

        /// <summary>
        /// Firmware is looked up by matching the version string against Name among files typed
        /// Firmware. It returns null when none matches.
        /// </summary>
        public static SavedFile GetFirmware(string version)
        {
            var firmware = Get().ByType(SavedFileTypes.Firmware)
                                .ByName(version).FirstOrDefault();

            return firmware;
        }

        /// <summary>
        /// The monthly and annual counters are handled separately, so each is created on demand
        /// when no current one is found and each goes up by exactly 1 per call.
        /// </summary>
        public void IncrementViews()
        {
            var monthly = GetMonthlyAnalytics() ?? Analytic.Create(this, AnalyticTypes.MonthlyViews);
            monthly.Value += 1;

            var annual = GetAnnualAnalytics() ?? Analytic.Create(this, AnalyticTypes.AnnualViews);
            annual.Value += 1;
        }

        public int SavedFileId { get; set; }
        public string StorageId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }
        public string Extension { get; set; }
        public bool IsDocument { get; set; }
        public string Keywords { get; set; }
        public string Checksum { get; set; }
        public DateTime UploadDate { get; set; }
        public List<DocumentAnalytic> Analytics { get; set; }
        public SavedFileTypes Type { get; set; }

        /// <summary>
        /// A counter is current when local DateTime.Now falls strictly between its StartDate and
        /// EndDate. A record ending at this moment is not matched.
        /// </summary>
        public Analytic GetMonthlyAnalytics()
        {
            var analytics = Analytics.FirstOrDefault(each => each.Analytic.StartDate < DateTime.Now && each.Analytic.EndDate > DateTime.Now && each.Analytic.Type == AnalyticTypes.MonthlyViews);

            if (analytics == null)
            {
                return null;
            }

            return analytics.Analytic;
        }

        /// <summary>
        /// Same current-window rule as GetMonthlyAnalytics, for the annual counter.
        /// </summary>
        public Analytic GetAnnualAnalytics()
        {
            var analytics = Analytics.FirstOrDefault(each => each.Analytic.StartDate < DateTime.Now
                                                            && each.Analytic.EndDate > DateTime.Now
                                                            && each.Analytic.Type == AnalyticTypes.AnnualViews);

            if (analytics == null)
            {
                return null;
            }

            return analytics.Analytic;
        }

        /// <summary>
        /// Extension is stored without a dot, so "RTF" or "rtf" matches but ".rtf" does not.
        /// </summary>
        public bool IsRtf()
        {
            return Extension.ToLower() == "rtf";
        }

        /// <summary>
        /// Joins name and extension, e.g. "report" and "rtf" give "report.rtf".
        /// </summary>
        public override string ToString()
        {
            return Name + "." + Extension;
        }
    }

    public static class SavedFileExtensions
    {
        public static IQueryable<SavedFile> ByName(this IQueryable<SavedFile> query, string name)
        {
            return query.Where(file => file.Name == name);
        }

        public static IQueryable<SavedFile> ByType(this IQueryable<SavedFile> query, SavedFileTypes type)
        {
            return query.Where(file => file.Type == type);
        }

        public static IQueryable<SavedFile> ByStorageId(this IQueryable<SavedFile> query, string storageId)
        {
            return query.Where(file => file.StorageId == storageId);
        }

        public static IQueryable<SavedFile> ByIsDocument(this IQueryable<SavedFile> query)
        {
            return query.Where(each => each.IsDocument);
        }

        /// <summary>
        /// Copies the listed fields only: Description, Checksum and Analytics are left out of
        /// FileModel.
        /// </summary>
        public static IQueryable<FileModel> ToModel(this IQueryable<SavedFile> query)
        {
            return query.Select(file => new FileModel
            {
                Id = file.SavedFileId,
                StorageId = file.StorageId,
                Name = file.Name,
                ContentType = file.ContentType,
                Extension = file.Extension,
                IsDocument = file.IsDocument,
                Keywords = file.Keywords,
                UploadDate = file.UploadDate,
                Type = file.Type
            });
        }
    }
}
