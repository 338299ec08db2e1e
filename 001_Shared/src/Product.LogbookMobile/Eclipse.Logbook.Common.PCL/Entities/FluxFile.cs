/*
 * Flux file records tied to a SavedFile, and optionally to a parent flux file and an error report.
 * Create adds a record stamped with the current UTC time, and Delete removes one by id through
 * DataStore.
 */
using System;
using Eclipse.Logbook.Application.Models.Files;
using Eclipse.Logbook.Enumerations;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class FluxFile : BaseEntity<FluxFile>
	{
		public static FluxFile Create(SavedFile savedFile, string serialNumber, string content, FluxFile parent = null)
		{
			// Both timestamps are set from UtcNow at creation, and Status keeps its default value.
			// Nothing here calls DataStore.Save.
			return DataStore.Add<FluxFile>(new FluxFile
			{
				SerialNumber = serialNumber,
				LatestTimestamp = DateTime.UtcNow,
				ReceivedTimestamp = DateTime.UtcNow,
				Parent = parent,
				File = savedFile
			});
		}
		
		public static FluxFile Delete(int id)
		{
			// When no record has the id, nothing is deleted and null is returned; otherwise the
			// found record is returned after the delete call.
			FluxFile file = BaseEntity<FluxFile>.Get(id).FirstOrDefault();
			if (file != null)
			{
				DataStore.Delete<FluxFile>(file);
			}
			return file;
		}
		
		public int FluxFileId
		{
			get;
			set;
		}
		
		public string SerialNumber
		{
			get;
			set;
		}
		
		public DateTime ReceivedTimestamp
		{
			get;
			set;
		}
		
		public DateTime LatestTimestamp
		{
			get;
			set;
		}
		
		public SavedFile File
		{
			get;
			set;
		}
		
		public int FileId
		{
			get;
			set;
		}
		
		public FluxFile Parent
		{
			get;
			set;
		}
		
		public int? ParentId
		{
			get;
			set;
		}
		
		public LogbookJobStatus Status
		{
			get;
			set;
		}
		
		public ErrorReport ErrorReport
		{
			get;
			set;
		}
		
		public int? ErrorReportId
		{
			get;
			set;
		}
	}
}
