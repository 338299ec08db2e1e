/*
 * Builds and stores the entries that make up a conversation's thread, either plain text or a file
 * attachment, each stamped with the current UTC time and handed to DataStore.Add, whose result is
 * returned.
 */
#region

using System;
using Eclipse.Logbook.Data;

#endregion

namespace Eclipse.Logbook.Entities
{
	public class Comment
	{
		public static Comment Create(int personId, int conversationId, string text)
		{
			// Any person id of zero or below is stored as 0, so callers such as Conversation can
			// pass a missing responder id without extra checks.
			var comment = new Comment
				{
					PersonId = personId > 0 ? personId : 0,
					Text = text,
					ConversationId = conversationId,
					TimestampUtc = DateTime.UtcNow
				};

			return DataStore.Add(comment);
		}

		public static Comment CreateFileComment(Conversation conversation, int personId, SavedFile file)
		{
			// The comment is tied through the Conversation object rather than ConversationId, and
			// its text is the file name, so the thread shows the attachment by name.
			var fileComment = new Comment
								{
								    PersonId = personId,
								    Conversation = conversation,
								    CommentType = CommentTypes.Attachment,
								    SavedFileId = file.SavedFileId,
								    Text = file.Name,
								    TimestampUtc = DateTime.UtcNow
								};

			return DataStore.Add(fileComment);
		}

        public int CommentId { get; set; }
        public DateTime TimestampUtc { get; set; }
        public Person Person { get; set; }
        public int? PersonId { get; set; }
        public string Text { get; set; }
	    public TimeSpan Actual { get; set; }
        public TimeSpan Billable { get; set; }
        public SavedFile SavedFile { get; set; }
        public int? SavedFileId { get; set; }
		public CommentTypes CommentType { get; set; }
		public Conversation Conversation { get; set; }
		public int ConversationId { get; set; }
	}
}
