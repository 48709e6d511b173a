/*
 * Interface exposing a single read-only storage path string.
 */
namespace HyperCasual.Storages
{
    public interface DataPath
    {
        string Path { get; }
    }
}
