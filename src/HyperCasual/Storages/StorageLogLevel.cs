/*
 * Global log switch read by ObjectStorage; at Info, lookups of missing keys are logged.
 */
namespace HyperCasual.Storages
{
    public static class StorageLogLevel
    {
        public static LogLevel LogLevel = LogLevel.Info;
    }
}
