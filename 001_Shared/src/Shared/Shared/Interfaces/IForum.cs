/*
 * A forum record with an id and an area name.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IForum
    {
        int ForumId { get; set; }
        string Area { get; set; }
    }
}
