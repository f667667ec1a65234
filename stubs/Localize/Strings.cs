// Stand-in for the game's localisation lookup: the text formatted as given.
namespace Localize
{
    public static class Strings
    {
        public static string T(string format, params object[] args)
        {
            return new Text(format, args).ToString();
        }
    }
}
