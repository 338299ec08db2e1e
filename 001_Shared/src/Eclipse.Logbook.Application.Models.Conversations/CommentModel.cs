/*
 * Maps stored comment entities to a view model that carries the display alias, an optional file id
 * and whether the current session owns the comment, and saves new comments. Reads use either the
 * entity constructor or the queryable Get projection, and both derive ownership from
 * LogbookSession.Current.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Security;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Conversations
{
    public class CommentModel
    {
        public CommentModel()
        {

        }

        public CommentModel(Comment comment)
        {
            CommentId = comment.CommentId;
            Text = comment.Text;
            CommenterId = comment.PersonId ?? 0;
            Time = comment.TimestampUtc;

            // FileId is set only for attachment comments that have a saved file; otherwise it
            // stays null and IsFile is false.
            if (comment.CommentType == CommentTypes.Attachment)
            {
                if (comment.SavedFile != null)
                {
                    FileId = comment.SavedFile.StorageId;
                }
            }

            // A comment with no person falls back to the conversation's alias.
            Alias = comment.Person != null ? comment.Person.GetAlias() : comment.Conversation.Alias;

            // An unauthenticated session owns comments that have no person; an authenticated one
            // owns comments whose PersonId equals its own.
            if(!LogbookSession.Current.IsAuthenticated && comment.Person == null)
            {
                this.IsMine = true;
            }
            else if(LogbookSession.Current.IsAuthenticated && LogbookSession.Current.PersonId == comment.PersonId)
            {
                this.IsMine = true;
            }
        }

        public static IQueryable<CommentModel> Get()
        {
            // Anonymous sessions map to 0, so the Where filter below yields an empty query for
            // them.
            var personId = LogbookSession.Current.IsAuthenticated ? LogbookSession.Current.PersonId : 0;

            // Keeps comments from conversations where the current person is the requester or the
            // responder.
            var query = DataStore.Get<Entities.Comment>().Where(comment => personId != 0 && (comment.Conversation.RequesterPersonId == personId || comment.Conversation.ResponderLoginId == personId));

            return query.Select(comment => new CommentModel()
            {
                ConversationId = comment.ConversationId,
                CommentId = comment.CommentId,
                Alias = comment.Person != null ? comment.Person.Alias : comment.Conversation.Alias,
                Text = comment.Text,
                CommenterId = comment.PersonId ?? 0,
                Time = comment.TimestampUtc,
                FileId = comment.SavedFile != null ? comment.SavedFile.StorageId : string.Empty,
                IsMine = (personId == 0 && comment.Person == null) || (personId != 0 && personId == comment.PersonId)
            });
        }

        public int CommentId { get; set; }
        public int ConversationId { get; set; }
        public bool IsFile { get { return string.IsNullOrEmpty(FileId) == false; } }
        public string FileId { get; set; }
        public string Alias { get; set; }
        public string Text { get; set; }
        public int CommenterId { get; set; }
        public DateTime Time { get; set; }
        public bool IsMine { get; set; }

        public Comment Save()
        {
            // Only ConversationId and Text are used; an anonymous session saves with person id 0.
            var personId = LogbookSession.Current.IsAuthenticated ? LogbookSession.Current.PersonId : 0;
            var conversation = Conversation.Get(this.ConversationId).FirstOrDefault();
            
            // An unknown conversation id raises a validation error instead of creating a comment.
            if(conversation == null)
            {
                throw new LogbookValidationException("Conversation does not exist.");
            }

            return Comment.Create(personId, conversation.ConversationId, this.Text);
            
        }
    }
}
