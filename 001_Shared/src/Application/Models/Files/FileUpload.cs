/*
 * Holds an uploaded byte buffer with its media type and file name.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Files
{
    public class FileUpload
    {
        public FileUpload() { }

        /// <summary>
        /// Name and media type become empty strings rather than null.
        /// </summary>
        public FileUpload(byte[] buffer)
        {
            this.Buffer = buffer;
            this.FileName = string.Empty;
            this.MediaType = string.Empty;
        }

        public FileUpload(byte[] buffer, string mediaType, string fileName)
        {
            this.Buffer = buffer;
            this.MediaType = mediaType;
            // Double quotes are stripped from the name. A null fileName throws here.
            this.FileName = fileName.Replace("\"", "");
        }

        public string FileName { get; set; }

        public string MediaType { get; set; }

        public byte[] Buffer { get; set; }
    }
}
