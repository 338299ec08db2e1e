/*
 * A region record with an id and a name.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IRegion
    {
        int RegionId { get; set; }
        string Name { get; set; }
    }
}
