/*
 * Saves a person model: it finds the person by PersonId under write security, or adds a new one
 * when PersonId is 0. It then copies email, names and licence fields, saves, and writes the stored
 * id back.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Persons
{
    public partial class PersonModel
    {
        /// <summary>
        /// Creates the person (with a login when a password is given) or updates the one with PersonId.
        /// </summary>
        public void Save()
        {
            var person = Person.Get(PersonId).WithSecurity(AccessTypes.Write).FirstOrDefault();

            if (person == null)
            {
                // A nonzero id that finds nothing is reported as a permission failure, because the
                // lookup filters out persons the caller may not write.
                if (PersonId != 0)
                {
                    throw new Exception(LogbookLocalization.InsufficientPermission);
                }

                person = DataStore.Add(new Person());
            }

            // A login is added only when a password is given and the person has none, so an
            // existing login's password is not changed here.
            if (!Password.IsNull() && !person.Logins.Any())
            {
                person.Logins.Add(person.CreateLogin(Email, Password));
            }

            person.Email = Email;
            person.Title = PrefixName;
            person.FirstName = FirstName;
            person.MiddleName = MiddleName;
            person.LastName = LastName;
            person.SuffixName = SuffixName;
            person.DriversLicenseState = DriversLicenseState;
            person.DriversLicenseNumber = DriversLicenseNumber;
            DataStore.Save();

            PersonId = person.PersonId;
            Id = PersonId.ToString();
        }
    }
}
