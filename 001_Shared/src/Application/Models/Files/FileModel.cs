/*
 * Metadata for a saved file: storage id, name, content type, extension, keywords, upload date,
 * whether it is a document, and its SavedFileTypes category.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Files
{
    public class FileModel
    {
        public int Id { get; set; }

        public string StorageId { get; set; }

        public string Name { get; set; }

        public string ContentType { get; set; }

        public string Extension { get; set; }

        public bool IsDocument { get; set; }

        public string Keywords { get; set; }

        public DateTime UploadDate { get; set; }

        public SavedFileTypes Type { get; set; }
    }
}
