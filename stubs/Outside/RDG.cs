// Stand-in for the RDG vibration library: the code imports its namespace and calls nothing in it.
namespace RDG
{
    internal class NamespaceHolder { }
}
