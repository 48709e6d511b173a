/*
 * Contract pairing an Init method with an IsInitialized flag that callers can check.
 */
namespace HyperCasual
{
    public interface IInitializable
    {
        bool IsInitialized { get; }

        void Init();
    }
}
