/*
 * An authority record with an id and a string value.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IAuthority
    {
        int AuthorityId { get; set; }
        string Value    { get; set; }
    }
}
