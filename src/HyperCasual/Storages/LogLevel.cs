/*
 * Storage log levels; Vorbose is 0 and therefore the default value.
 */
namespace HyperCasual.Storages
{
    public enum LogLevel
    {
        Vorbose = 0,
        Info = 1
    }
}
