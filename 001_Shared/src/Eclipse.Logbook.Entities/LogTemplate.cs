/*
 * Stores an office's log template as a pair of saved files, an image and a text, and looks
 * templates up by id or by office.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using SQLite;
using System;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class LogTemplate
	{
		/// <summary>
		/// Adds both files to the store first, then the template that refers to them, all stamped
		/// with the current UTC time. Extension is the text after the last dot, or the whole name
		/// when there is no dot.
		/// </summary>
		public static LogTemplate Create(int officeId, string imageFilename, string imageContentType, string textFilename, string textContentType )
		{
			var image = DataStore.Add<SavedFile>(new SavedFile
			{
				Name = imageFilename, IsDocument = true, UploadDate = DateTime.UtcNow,
				Type = Application.Models.Files.SavedFileTypes.LogTemplateImage,
				ContentType = imageContentType,
                Extension = imageFilename.Split('.').Last()
			});

			var text = DataStore.Add<SavedFile>(new SavedFile
            {
                Name = textFilename,
                IsDocument = true,
                UploadDate = DateTime.UtcNow,
                Type = Application.Models.Files.SavedFileTypes.LogTemplateText,
                ContentType = textContentType,
                Extension = textFilename.Split('.').Last()
            });

			return DataStore.Add<LogTemplate>(new LogTemplate
			{
				OfficeId = officeId, EffectiveDate = DateTime.UtcNow, Image = image, Text = text
			});
		}

		public static IQueryable<LogTemplate> Get(int logTemplateId)
		{
			return DataStore.Get<LogTemplate>().Where(each => each.LogTemplateId == logTemplateId);
		}

		public static IQueryable<LogTemplate> GetByOffice(int officeId)
		{
			// The newest effective date comes first, so the first result is the latest template
			// for the office.
			return DataStore.Get<LogTemplate>().Where(each => each.OfficeId == officeId).OrderByDescending(each => each.EffectiveDate);
		}

		public int LogTemplateId { get; set; }
		public DateTime EffectiveDate { get; set; }
		public SavedFile Image { get; set; }
		public SavedFile Text { get; set; }
		public Office Office { get; set; }
		public int OfficeId { get; set; }
	}
}
