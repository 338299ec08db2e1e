/*
 * A client that returns typed results for a URL, either directly through Get or as Promises for
 * get, post (with an optional callback) and delete.
 */
using Eclipse.Logbook.Async;

namespace Eclipse.Logbook.Web
{
    public interface IWebClient
    {
        Promise<T> GetAsync<T>(string url);

        T Get<T>(string url);

        Promise<T> PostAsync<T>(string url, object entity);

        Promise<T> PostAsync<T>(string url, object entity, System.Action<T> callback);

        Promise<T> DeleteAsync<T>(string url);
    }
}
