// Stand-in for the Master Audio sound library: the code imports its namespace and calls nothing in it.
namespace DarkTonic.MasterAudio
{
    internal class NamespaceHolder { }
}
