/*
 * Lists and starts support conversations. Get projects conversation entities into models and keeps
 * the entity and its responder in private properties, so GetConversationEntity can return the
 * entity later. Save adds a conversation for the current session, saves the store, then reads the
 * new row back through Get. Get leaves several public properties unfilled, such as WaitingTime,
 * Status, IsMine and Comments.
 */
using Eclipse.Logbook.Application.Models.Files;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Conversations
{
    public class ConversationModel
    {
        /// <summary>
        /// Only Forums is initialized; Comments stays null until a caller assigns it.
        /// </summary>
        public ConversationModel()
        {
            Forums = new List<ForumModel>();
        }

        public int ConversationId { get; set; }
        public int ResponderId { get; set; }
        public int RequesterId { get; set; }
        /// <summary>
        /// True when a responder login is assigned. Get maps a null ResponderLoginId to 0, which
        /// reads here as no responder.
        /// </summary>
        public bool HasResponder { get { return ResponderId > 0; } }
        public string WaitingTime { get; set; }
        public int ForumId { get; set; }
        public string Alias { get; set; }
        public string Subject { get; set; }
        public string Area { get; set; }
        public int ConversationSatisfaction { get; set; }
        public int OverallSatisfaction { get; set; }
        public int Level { get; set; }
        public bool IsClosed { get; set; }
        public bool IsRecentlyClosed { get; set; }
        public bool IsOffline { get; set; }
        public DateTime StartedUtc { get; set; }
        public string LastResponse { get; set; }
        public string Priority { get; set; }
        public string Topic { get; set; }
        public bool IsMine { get; set; }
        public string Comment { get; set; }
        public ConversationStatusTypes Status { get; set; }
        public List<CommentModel> Comments { get; set; }
        public List<ForumModel> Forums { get; set; }
        private Entities.Conversation Conversation { get; set; }
        private Entities.Login Responder { get; set; }


        /// <summary>
        /// With no argument it starts from every stored conversation; passing a prefiltered query
        /// narrows the result but keeps the same projection. Nullable ids and satisfaction scores
        /// become 0, and Area comes from the conversation's Forum.
        /// </summary>
        public static IQueryable<ConversationModel> Get(IQueryable<Entities.Conversation> conversations = null)
        {
            if (conversations == null)
            {
                conversations = DataStore.Get<Entities.Conversation>();
            }

            return conversations.Select(conversation => new ConversationModel()
            {
                Conversation = conversation,
                Responder = conversation.Responder,
                ConversationId = conversation.ConversationId,
                ResponderId = conversation.ResponderLoginId ?? 0,
                RequesterId = conversation.RequesterPersonId ?? 0,
                ForumId = conversation.ForumId,
                Alias = conversation.Alias,
                Subject = conversation.Subject,
                Area = conversation.Forum.Area,
                ConversationSatisfaction = conversation.ConversationSatisfaction ?? 0,
                OverallSatisfaction = conversation.OverallSatisfaction ?? 0,
                Level = conversation.Level,
                IsClosed = conversation.IsClosed,
                StartedUtc = conversation.StartedUtc,
                Topic = conversation.Topic,
                Comment = conversation.Comment
            });
        }

        /// <summary>
        /// The alias is the session's first name when signed in and the model's Alias otherwise. An
        /// anonymous requester is stored with person id 0. StartedUtc, NextResponseDueUtc and
        /// CustomerLastViewed each read DateTime.UtcNow separately, and Level starts at 1.
        /// </summary>
        public ConversationModel Save(string ipAddress)
        {
            var preferredAlias = LogbookSession.Current.IsAuthenticated ? LogbookSession.Current.FirstName : this.Alias;

            var conversation = DataStore.Add<Conversation>(new Conversation()
            {
                IpAddress = ipAddress,
                ForumId = this.ForumId,
                RequesterPersonId = LogbookSession.Current.IsAuthenticated ? LogbookSession.Current.PersonId : 0,
                StartedUtc = DateTime.UtcNow,
                NextResponseDueUtc = DateTime.UtcNow,
                Subject = this.Subject,
                Level = 1,
                Alias = preferredAlias,
                CustomerLastViewed = DateTime.UtcNow,
                Comment = this.Comment
            });

            DataStore.Save();

            // Reads the new conversation back by its id, so the result carries projected fields
            // such as Area. Returns null if no row matches.
            return ConversationModel.Get().FirstOrDefault(each => each.ConversationId == conversation.ConversationId);
        }

        /// <summary>
        /// Returns the entity captured by Get; a model built any other way returns null.
        /// </summary>
        public Conversation GetConversationEntity()
        {
            return this.Conversation;
        }
    }
}
