/*
 * An ELD record with an unsigned sequence id, so the id is never negative.
 */
namespace Eclipse.Logbook.Shared.Validation.Types.Interfaces
{
    public interface IEldRecord
    {
        uint SequenceId { get; set; }
    }
}
