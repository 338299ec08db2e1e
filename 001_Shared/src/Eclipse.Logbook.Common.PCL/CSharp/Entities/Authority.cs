/*
 * Authority pairs an id with a string value and a list of company links, applies no security
 * filtering, and projects queries to AuthorityModel.
 */
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class Authority : IAuthority, ISecurityPolicy<Authority>
	{
		public Authority()
		{
			// Starts empty, so a new instance has a usable collection.
			CompanyAuthorities = new List<CompanyAuthority>();
		}

		public IQueryable<Authority> ApplySecurity(IQueryable<Authority> source, AccessTypes permissionType)
		{
			// Every permission type sees the full source.
			return source;
		}

		public int AuthorityId { get; set; }

		public string Value { get; set; }

		public List<CompanyAuthority> CompanyAuthorities { get; set; }
	}

	public static class AuthorityExtensions
	{
		public static IQueryable<AuthorityModel> ToModel(this IQueryable<Authority> query)
		{
			return query.Select(each => new AuthorityModel
			{
				AuthorityId = each.AuthorityId,
				Value = each.Value
			});
		}
	}
}
