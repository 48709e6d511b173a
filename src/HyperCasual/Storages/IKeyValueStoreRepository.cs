/*
 * Looks up a KeyValueStore by its string key.
 */
namespace HyperCasual.Storages
{
    public interface IKeyValueStoreRepository
    {
        KeyValueStore Get(string key);
    }
}
