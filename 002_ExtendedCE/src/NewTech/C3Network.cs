/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Extended_CE.NewTech
{
    internal class C3Network
    {
    }
}
