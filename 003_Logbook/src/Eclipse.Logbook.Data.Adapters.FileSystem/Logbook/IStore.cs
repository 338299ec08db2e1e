/*
 * Declares two void, parameterless operations, Commit and Load, for implementations to supply.
 */
namespace Eclipse.Logbook.Data.Adapters.FileSystem
{
    public interface IStore
    {
        void Commit();

        void Load();
    }
}
