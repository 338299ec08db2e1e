/*
 * Represents a user's sign-in account tied to a Person, with a role and a password, and decides
 * whether that user may reach company data. The ByEmail extension finds logins by the linked
 * person's email address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared.Interfaces;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Extensions;
using SQLite;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Application.Models.Employments;
using Newtonsoft.Json;

using RoleTypes = Eclipse.Logbook.Application.Models.Login.RoleTypes;

namespace Eclipse.Logbook.Entities
{
    public class Login : BaseEntity<Login>, ILogin, HasPassword
    {
        public Login()
        {
            ForumSubscriptions = new List<ForumSubscription>();
        }

        /// <summary>
        /// Returns an empty query whatever the source or permission type, so login queries filtered
        /// through this method yield no rows.
        /// </summary>
        public override IQueryable<Login> ApplySecurity(IQueryable<Login> source, AccessTypes permissionType)
        {
            return new List<Login>().AsQueryable();
        }

        public void MakeServiceRep(string alias)
        {
            Role = RoleTypes.Technician;
            // Loads Person first so the alias is set on a populated object.
            DataStore.Load(this, property => property.Person).Alias = alias;
        }

        public int LoginId { get; set; }
        [Secure(false)]
        public string Password { get; set; }

        public int PersonId { get; set; }

        public Person Person { get; set; }

        public RoleTypes Role { get; set; }

        public List<ForumSubscription> ForumSubscriptions { get; set; } 

        public DateTime LastResetRequest { get; set; }

        /// <summary>
        /// Roles with global authority pass without an employment check. Otherwise the person's
        /// primary employment must exist and have a visibility other than None.
        /// </summary>
        public bool CanAccessCompany()
        {
            if (Person == null)
                return false;

            if (Role.IsGlobalAuthority())
                return true;

            var primaryEmployment = Person.GetPrimaryEmployment();
            return primaryEmployment != null && primaryEmployment.VisibilityType != VisibilityTypes.None;
        }
    }

    public static class LoginExtensions
    {
        public static IQueryable<Login> ByEmail(this IQueryable<Login> query, string email)
        {
            return query.Where(each => each.Person.Email == email);
        }
    }
}
