/*
 * Exposes an authority's id and text value as a data model. Get hands the entity query to the
 * ToModel extension, and GetId returns AuthorityId.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Companies
{
    public class AuthorityModel : IDataModel<Authority, AuthorityModel>
    {
        public int AuthorityId { get; set; }
        public string Value { get; set; }


        public IQueryable<AuthorityModel> Get(IQueryable<Entities.Authority> query)
        {
            return query.ToModel();
        }

        public int GetId()
        {
            return this.AuthorityId;
        }

        public void Save()
        {

        }
    }
}
