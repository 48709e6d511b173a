// Stand-in for the DOTween tween library: the code imports its namespace and calls nothing in it.
namespace DG.Tweening
{
    internal class NamespaceHolder { }
}
