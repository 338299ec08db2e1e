/*
 * A savable model, and a generic form that turns a query of IN items into a query of OUT items.
 */
using System.Linq;
using Eclipse.Logbook.Plugin.Compression;
using Eclipse.Logbook.Plugin.Threading;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Interfaces
{
    public interface IDataModel
    {
        void Save();
    }

    public interface IDataModel<in IN, out OUT> : IDataModel
    {
        IQueryable<OUT> Get(IQueryable<IN> query);
    }
}
