// Stand-in for the game's localizable text: a format string and its arguments.
namespace Localize
{
    public class Text
    {
        private readonly string format;
        private readonly object[] args;

        public Text(string format, params object[] args)
        {
            this.format = format;
            this.args = args;
        }

        public override string ToString()
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
