/*
 * Decides whether a passed value should replace the one already on storage.
 */
namespace HyperCasual.Storages
{
    public interface OverwriteChecker<T>
    {
        bool NeedOverwrite(T onStorage, T passed);
    }
}
