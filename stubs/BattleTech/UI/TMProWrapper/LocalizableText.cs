// Stand-in for the game's localizable UI text: the text it shows.
namespace BattleTech.UI.TMProWrapper
{
    public class LocalizableText
    {
        public string text { get; private set; } = "";

        public void SetText(string text, params object[] args)
        {
            this.text = args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        public void AppendTextAndRefresh(string text, params object[] args)
        {
            this.text += args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
