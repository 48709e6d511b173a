/*
 * Three-valued flag where Undefined is 0, so a default-initialized value means unknown.
 */
namespace HyperCasual
{
    public enum Ternary
    {
        False = -1,
        Undefined = 0,
        True = 1
    }
}
