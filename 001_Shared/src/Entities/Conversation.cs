/*
 * Runs a support chat thread between a customer and a responding login: it creates the thread,
 * assigns or clears the responder, changes forum or level, and closes it. Each responder change
 * also posts a bracketed system Comment through Comment.Create. The read side derives the last
 * customer and last service rep reply times from the Comments collection, then uses them for
 * status, waiting time and sort keys. Those helpers rely on Comments, Person and Responder being
 * loaded into memory.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Conversations;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Extensions;
using Newtonsoft.Json;

#endregion

namespace Eclipse.Logbook.Entities
{
    public partial class Conversation
    {
        public Conversation()
        {
            Comments = new List<Comment>();
        }

        public static IQueryable<Conversation> Get(int conversationId)
        {
            return DataStore.Get<Conversation>()
                .Where(each => each.ConversationId == conversationId);
        }

        /// <summary>
        /// The start time must be strictly later than date, so a conversation that started exactly
        /// at date is left out.
        /// </summary>
        public static IQueryable<Conversation> GetConversationsByLoginIdSince(int loginId, DateTime date)
        {
            return GetConversationsByLoginId(loginId)
                .Where(each => each.StartedUtc > date);
        }

        public static IQueryable<Conversation> GetConversationsByLoginIdAndForumId(int loginId, int forumId)
        {
            return GetConversationsByLoginId(loginId)
                .Where(each => each.ForumId == forumId);
        }

        public static Conversation Create(int forumId, string alias, string subject, string identity)
        {
            // All three timestamps are set to the current time, so a new conversation counts as
            // customer viewing for its first ten seconds and its first response is due at once.
            return DataStore.Add(new Conversation
                                 {
                                     ForumId = forumId,
                                     StartedUtc = DateTime.UtcNow,
                                     NextResponseDueUtc = DateTime.UtcNow,
                                     Subject = subject,
                                     Level = 1,
                                     Alias = alias,
                                     CustomerLastViewed = DateTime.UtcNow
                                 });
        }

        public Conversation ChangeForum(int forumId)
        {
            // Both lookups must find something: the forum's Area goes into the log message, and
            // the responder's PersonId is used for both comments.
            var forum = DataStore.Get<Forum>().FirstOrDefault(each => each.ForumId == forumId);
            var responder = DataStore.Load(this, property => property.Responder);

            Eclipse.Logbook.Entities.Comment.Create(responder.PersonId, ConversationId, string.Format("[Conversation forum changed to '{0}']", forum.Area));

            // Leave clears the responder and posts a second comment, so the conversation goes back
            // unassigned after the change.
            Leave(responder.PersonId);

            return this;
        }


        public Conversation SetLevel(int conversationLevel)
        {
            Level = conversationLevel;

            // After the level changes, the current responder is released the same way ChangeForum
            // does it.
            var login = DataStore.Load(this, property => property.Responder);

            Leave(login.PersonId);

            return this;
        }

        public Conversation Join(Login login)
        {
            ResponderLoginId = login.LoginId;

            Eclipse.Logbook.Entities.Comment.Create(login.PersonId, ConversationId, "[Joined the conversation]");

            return this;
        }

        public Conversation Close()
        {
            Closed = DateTime.UtcNow;

            IsClosed = true;

            return this;
        }

        public Conversation Leave(int personId)
        {
            // The responder id is set to 0 rather than null.
            ResponderLoginId = 0;

            Eclipse.Logbook.Entities.Comment.Create(personId, ConversationId, "[Left the conversation]");

            return this;
        }

        public int ConversationId { get; set; }
        public string Topic { get; set; }
        public string Alias { get; set; }
        public Forum Forum { get; set; }
        public int ForumId { get; set; }
        public string Subject { get; set; }
        public string Contact { get; set; }
        public string Comment { get; set; }
        public int Level { get; set; }
        public int Urgency { get; set; }
        public Login Responder { get; set; }
        public int? ResponderLoginId { get; set; }
        public Person Requester { get; set; }
        public int? RequesterPersonId { get; set; }
        public string IpAddress { get; set; }
        public DateTime StartedUtc { get; set; }
        public DateTime NextResponseDueUtc { get; set; }
        public bool IsAppointment { get; set; }
        public DateTime? Closed { get; set; }
        public DateTime CustomerLastViewed { get; set; }
        public bool IsClosed { get; set; }
        public int? ConversationSatisfaction { get; set; }
        public int? OverallSatisfaction { get; set; }
        public Charge Charge { get; set; }
        public int? ChargeId { get; set; }
        public List<Comment> Comments { get; set; }


        public static int GetConversationIdFromIdentity(string identity)
        {
            // Takes the text before the first dash as the id, so "42-x7" gives 42; the value
            // throws if that prefix is not an integer.
            return int.Parse(identity.Split('-').First());
        }

        public string LastResponse
        {
            get
            {
                // Returns an empty string when no service rep has replied; otherwise returns that
                // reply time formatted by DateTime.ToString.
                if (!GetLastServiceRepResponseUtc().HasValue)
                {
                    return "";
                }

                return GetLastServiceRepResponseUtc().Value.ToString();
            }
        }

        /// <summary>
        /// Returns true only when loginId is non-zero, the Responder object is loaded, and
        /// ResponderLoginId equals loginId.
        /// </summary>
        public bool IsMine(int loginId)
        {
            if (loginId == 0)
            {
                return false;
            }

            if (HasResponder())
            {
                if (ResponderLoginId != loginId)
                {
                    return false;
                }

                return ResponderLoginId != null;
            }

            return false;
        }

        /// <summary>
        /// The order of checks matters: a conversation closed within the last three days is
        /// RecentlyClosed even if it is yours, and one the customer is not viewing is Offline
        /// before ownership is checked.
        /// </summary>
        public ConversationStatusTypes GetStatus(int loginId)
        {
            if (IsRecentlyClosed())
            {
                return ConversationStatusTypes.RecentlyClosed;
            }

            if (!IsCustomerViewing)
            {
                return ConversationStatusTypes.Offline;
            }

            if (IsMine(loginId))
            {
                return ConversationStatusTypes.Mine;
            }

            return ConversationStatusTypes.New;
        }

        public string GetWaitingTime()
        {
            var lastCustomerResponseUtc = GetLastCustomerResponseUtc();

            var lastServiceRepResponseUtc = GetLastServiceRepResponseUtc();


            // Positive means the customer is waiting (no rep reply yet, or the customer wrote
            // last), measured from their last comment or the start; otherwise a leading "-" marks
            // the time since the rep's reply.
            if (!lastServiceRepResponseUtc.HasValue || lastCustomerResponseUtc > lastServiceRepResponseUtc)
            {
                return ToReadableString(DateTime.UtcNow - lastCustomerResponseUtc);
            }

            return "-" + ToReadableString(DateTime.UtcNow - lastServiceRepResponseUtc.Value);
        }

        public double GetWaitingTimeSeconds()
        {
            var lastCustomerResponseUtc = GetLastCustomerResponseUtc();

            var lastServiceRepResponseUtc = GetLastServiceRepResponseUtc();


            if (!lastServiceRepResponseUtc.HasValue || lastCustomerResponseUtc > lastServiceRepResponseUtc)
            {
                // A waiting customer gives a value near int.MaxValue that drops as the wait grows,
                // for example 60 seconds gives 2147483587; a rep-answered conversation gives minus
                // the seconds since that reply.
                return int.MaxValue - (DateTime.UtcNow - lastCustomerResponseUtc).TotalSeconds;
            }

            return -1*(DateTime.UtcNow - lastServiceRepResponseUtc.Value).TotalSeconds;
        }


        private static string ToReadableString(TimeSpan span)
        {
            // Days and hours appear only when non-zero, while minutes and seconds always appear
            // without padding, so 1 hour 5 minutes 3 seconds becomes "1:5:3" and 42 seconds
            // becomes "0:42".
            string formatted = string.Format("{0}{1}{2}{3}",
                span.Days > 0 ? string.Format("{0:0}:", span.Days) : string.Empty,
                span.Hours > 0 ? string.Format("{0:0}:", span.Hours) : string.Empty,
                string.Format("{0:0}:", span.Minutes),
                string.Format("{0:0}", span.Seconds));

            if (formatted.EndsWith(", ")) formatted = formatted.Substring(0, formatted.Length - 2);

            return formatted;
        }


        /// <summary>
        /// Returns the later of the last customer and last rep times; with no rep reply it is the
        /// customer time, which itself falls back to StartedUtc.
        /// </summary>
        public DateTime GetLastResponseUtc()
        {
            var lastCustomerResponseUtc = GetLastCustomerResponseUtc();

            var lastServiceRepResponseUtc = GetLastServiceRepResponseUtc();

            if (lastServiceRepResponseUtc != null)
            {
                if (lastCustomerResponseUtc > lastServiceRepResponseUtc.Value)
                {
                    return lastCustomerResponseUtc;
                }

                return lastServiceRepResponseUtc.Value;
            }

            return lastCustomerResponseUtc;
        }

        public DateTime GetLastCustomerResponseUtc()
        {
            var comment = GetLastCustomerComment();

            if (comment != null)
            {
                return comment.TimestampUtc;
            }

            // With no customer comment the conversation's start stands in, so waiting time counts
            // from when it began.
            return StartedUtc;
        }

        public DateTime? GetLastServiceRepResponseUtc()
        {
            var comment = GetLastServiceRepComment();

            if (comment != null)
            {
                return comment.TimestampUtc;
            }
            return null;
        }

        public Comment GetLastCustomerComment()
        {
            // Comments with no loaded Person are skipped, as are those whose person is a service
            // rep; the newest remaining one wins.
            return Comments.OrderByDescending(each => each.TimestampUtc).FirstOrDefault(each => each.Person != null && !each.Person.IsServiceRep());
        }

        public Comment GetLastServiceRepComment()
        {
            return Comments.OrderByDescending(each => each.TimestampUtc).FirstOrDefault(each => each.Person != null && each.Person.IsServiceRep());
        }


        [JsonIgnore]
        public bool IsClosable
        {
            // Compares the current local time against StartedUtc plus one day.
            get { return (DateTime.Now > StartedUtc.AddDays(1)); }
        }

        [JsonIgnore]
        public bool IsCustomerViewing
        {
            // True until TimeHasPassed reports that ten seconds have gone by since
            // CustomerLastViewed.
            get { return !CustomerLastViewed.TimeHasPassed(TimeSpan.FromSeconds(10)); }
        }

        public bool HasResponder()
        {
            return Responder != null;
        }

        public string GetResponderAlias()
        {
            if (!HasResponder())
            {
                return "";
            }

            // Assumes the responder's Person is loaded whenever Responder is.
            return Responder.Person.Alias;
        }

        public List<Comment> GetCommentsSince(DateTime lastUpdate)
        {
            // The comparison is inclusive, so a comment stamped exactly at lastUpdate is returned
            // again.
            return Comments.Where(
                each => each.TimestampUtc >= lastUpdate).ToList();
        }

        public bool IsRecentlyClosed()
        {
            if(Closed.HasValue)
            {
                // A conversation that has never been closed is not recently closed; a closed one
                // stays so until three days have passed since Closed.
                return !Closed.Value.TimeHasPassed(TimeSpan.FromDays(3));
            }

            return false;
        }
    }
}
