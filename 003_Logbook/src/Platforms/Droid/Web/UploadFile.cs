/*
 * Describes one file to upload: its form field name, filename, content type and the stream to
 * send.
 */
using System.IO;

namespace Eclipse.Logbook.Web
{
	public class UploadFile
	{
		public UploadFile()
		{
			this.ContentType = "application/octet-stream";
		}

		public string FieldName { get; set; }

		public string Filename { get; set; }

		public string ContentType { get; set; }

		public Stream Stream { get; set; }
	}
}
